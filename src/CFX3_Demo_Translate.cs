/*
 * Gives the object a random start rotation, kept only on axes where rotation is nonzero (the
 * default keeps only z), then moves it each frame along its local axis at speed units per second.
 */
using UnityEngine;


public class CFX3_Demo_Translate : MonoBehaviour {
	
	public bool gravity;
	public float speed = 30f;
	public Vector3 rotation = Vector3.forward;
	public Vector3 axis = Vector3.forward;

	Vector3 dir;

	void Start () {
		dir = new Vector3(Random.Range(0f,360f), Random.Range(0f,360f), Random.Range(0f,360f));
		dir.Scale(rotation);		
		transform.localEulerAngles = dir;
	}
	
	void Update () {
		transform.Translate(axis * speed * Time.deltaTime, Space.Self);
	}
}
