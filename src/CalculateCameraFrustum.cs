/*
 * Places two child markers on the left and right edges of the main camera's view and records the
 * view's world-space corners and width. Awake does this once; CalculateCamBounds refreshes only
 * the corners.
 */
using UnityEngine;

public class CalculateCameraFrustum : MonoBehaviour
{
	public GameObject LeftBound, RightBound;
	public float cameraTopY;
	public float cameraWidth;
	public float cameraHeight;
	public Vector3 CamTopLeft, CamBotRight;

	private void Awake()
	{
		LeftBound = transform.FindChild("_LeftBound").gameObject;
		RightBound = transform.FindChild("_RightBound").gameObject;

		CalculateCameraFrustumBounds();
	}

	public void InitNewGame()
	{
	}

	private void CalculateCameraFrustumBounds()
	{
		// Screen point (0, Screen.height) is the top-left corner and (Screen.width, 0) the
		// bottom-right, both converted at z 0.
		CamTopLeft = Accessor.GameSceneMainCamera.camera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));
		CamBotRight = Accessor.GameSceneMainCamera.camera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
		cameraTopY = CamTopLeft.y;

		var mainCamPosX = Accessor.GameSceneMainCamera.camera.ScreenToWorldPoint(Vector3.zero).x;
		var mainCamWidthPos = Accessor.GameSceneMainCamera.camera.ScreenToWorldPoint(new Vector3(Accessor.GameSceneMainCamera.camera.pixelWidth, 0, 0)).x;

		// Only x changes: the left marker keeps its own y and z, and the right marker reuses them.
		var tempVec = new Vector3(mainCamPosX, LeftBound.transform.position.y, LeftBound.transform.position.z);
		LeftBound.transform.position = tempVec;

		tempVec.x = mainCamWidthPos;
		RightBound.transform.position = tempVec;

		// The width is the world distance between the two repositioned markers.
		cameraWidth = Mathf.Abs(LeftBound.transform.position.x - RightBound.transform.position.x);

		cameraHeight = Mathf.Abs(LeftBound.transform.position.y - RightBound.transform.position.y);
	}

	public void CalculateCamBounds()
	{
		CamTopLeft = Accessor.GameSceneMainCamera.camera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));
		CamBotRight = Accessor.GameSceneMainCamera.camera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
	}
}
