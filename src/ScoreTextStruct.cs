/*
 * Bundles a tk2d text mesh with its transform as one value type.
 */
using UnityEngine;

public struct ScoreTextStruct {
	public tk2dTextMesh Text;
	public Transform TextGObj;

	public ScoreTextStruct(tk2dTextMesh scoreText, Transform scoreTextGObj) {
		Text = scoreText;
		TextGObj = scoreTextGObj;
	}

}
