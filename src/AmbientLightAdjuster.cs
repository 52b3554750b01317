using UnityEngine;

/// <summary>
/// Also runs in the editor, so colour edits show immediately.
/// </summary>
[ExecuteInEditMode]
public class AmbientLightAdjuster : MonoBehaviour {
	
	public Color ambientLightColor = Color.red;

	// Update is called once per frame
	void Update () {
		RenderSettings.ambientLight = ambientLightColor;
	}
}
