using UnityEngine;
using System.Collections;

public class AutoPlaySequence : MonoBehaviour
{
	public USSequencer sequence;
	public float delay = 1f;
	
	private float currentTime = 0f;
	
	private bool hasPlayed = false;
	
	public AudioSource cutSceneIntro;
	
	private bool _canSkip = false;
	public CutSceneFader CsFader;
	public tk2dTextMesh TapToSkipTMesh;
	public BossPlayParticles BossParticles;

	private void Start()
	{
		// Without a sequence nothing plays and skipping never unlocks.
		if( sequence == null )
		{
			Debug.LogError( "You have added an AutoPlaySequence, however you haven't assigned it a sequence", this.gameObject );
			return;
		}

		StartCoroutine( PlaySequence() );
	}

	private void Update()
	{
		if(_canSkip){
			CheckInput();
		}
	}
	
	public IEnumerator PlaySequence()
	{
		sequence.Play();
		
		// Intro audio starts two frames after the sequence.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		cutSceneIntro.Play();
		
		// A tap skips only after 4.5 seconds more.
		yield return new WaitForSeconds(4.5f);
		_canSkip = true;
		ActivateTapToSkip();
	}
	
	void CheckInput()
	{
		if (Input.GetMouseButtonDown(0))
		{
			SkipLevel();
		}
	}
	/// <summary>
	/// Halts visuals and audio before the fader loads the level.
	/// </summary>
	public void SkipLevel()
	{
		TapToSkipTMesh.renderer.enabled = false;
		BossParticles.StopParticles();
		sequence.Stop();
		cutSceneIntro.Stop();
		CsFader.StartLoadLevelProcess();
	}
	
	void ActivateTapToSkip()
	{
		TapToSkipTMesh.renderer.enabled = true;
	}
	
	
}
