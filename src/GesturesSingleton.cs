/*
 * Keeps one object tagged Gestures by immediately destroying every match after the first one
 * found.
 */
using UnityEngine;

public class GesturesSingleton : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		GameObject[] gestures = GameObject.FindGameObjectsWithTag("Gestures");
		if(gestures.Length > 1){
			for(int i=1; i < gestures.Length; i++){
				DestroyImmediate(gestures[i]);
			}
		}
	}
}
