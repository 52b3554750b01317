/*
 * Sets the target frame rate once on load: 60 when the saved Quality preference is 1, otherwise
 * 30.
 */
using UnityEngine;

public class FrameRate : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		if(PlayerPrefs.GetInt("Quality") == 1){
			Application.targetFrameRate = 60;
		}else{
			Application.targetFrameRate = 30;
		}
	}
}
