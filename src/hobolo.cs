using UnityEngine;

public class hobolo : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Any left mouse button press in this frame loads scene hibik.
		if(Input.GetMouseButtonDown(0))
			Application.LoadLevel("hibik");
	}
}
