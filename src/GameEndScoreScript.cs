/*
 * Shows the end-of-game score panel. Its children start hidden while the root stays active.
 * ActivateGameEndingScore saves the player's spark count to preferences, reveals the children and,
 * after two seconds, runs a spark countdown.
 */
using UnityEngine;
using System.Collections;

public class GameEndScoreScript : MonoBehaviour {
	public float time = 0.05f;
	
	// Use this for initialization
	void Awake () {
		this.gameObject.SetActiveImmediateChildren(false);
		this.gameObject.SetActive(true);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ActivateGameEndingScore(){
		Accessor.PlayerPrefsManagerScript.SetPlayerPref("sparks", Accessor.PlayerScript.GetSpark());
		
		this.gameObject.SetActive(true);
		this.gameObject.SetActiveImmediateChildren(true);
		StartCoroutine(WaitForSeconds(2f));
		FadeSpriteColor(0, 2f, 1f, string.Empty);
	}
	
	public void DeactivateGameEndingScore(){
		
	}
	
	void FadeSpriteColor(float fromAlpha, float time, float targetAlpha, string oncompleteMethodName){
	}
	
	void UpdateColor(float newAlpha){
	}
	
	void FinishFade(){
		this.gameObject.SetActiveImmediateChildren(false);
		this.gameObject.SetActive(true);
	}
	
	public IEnumerator WaitForSeconds(float second){
		// Waits by polling Time.time every frame until the deadline, then starts the spark
		// countdown.
		float timer = Time.time + second;
		while (Time.time < timer)
			yield return null;
		
		SparkCounter();
	}
	
	void SparkCounter(){
		// With zero sparks, no countdown starts.
		if(Accessor.PlayerScript.GetSpark() > 0){
			StartCoroutine(DecreaseSpark(time, Accessor.PlayerScript.GetSpark()));
		}
	}
	
	/// <summary>
	/// Each step waits time seconds and then starts a fresh coroutine for the next spark, counting
	/// only its local copy: 3 sparks at 0.05 seconds finish after three steps, about 0.15 seconds.
	/// </summary>
	IEnumerator DecreaseSpark(float second, int sparkCount){
		sparkCount--;
		float timer = Time.time + second;
		while (Time.time < timer){
			yield return null;
		}
	
		if(sparkCount > 0){
			StartCoroutine(DecreaseSpark(time, sparkCount));
		}
	}
}
