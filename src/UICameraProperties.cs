using UnityEngine;

/// <summary>
/// Sits on the UI camera (SceneManager.SecondCamera) and keeps the world positions of that camera's
/// top-left and bottom-right screen corners, which PositionObjectScript pins UI objects to.
/// </summary>
public class UICameraProperties : MonoBehaviour
{
	public Vector3 CameraTopLeftWorldPos;
	public Vector3 CameraBottomRightWorldPos;

	void Awake()
	{
		CalculateCameraCorners();
	}

	/// <summary>
	/// Measures the corners again, for use after the screen size or the camera changed. Objects placed
	/// in Start read the values measured in Awake.
	/// </summary>
	public void CalculateCameraCorners()
	{
		Camera cam = GetComponent<Camera>();

		// An orthographic UI camera gives the same x and y at any distance.
		CameraTopLeftWorldPos = cam.ScreenToWorldPoint(new Vector3(0f, Screen.height, 0f));
		CameraBottomRightWorldPos = cam.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f));
	}
}
