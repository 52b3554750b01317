using UnityEngine;

/// <summary>
/// Sits on the UI camera (SceneManager.SecondCamera) and keeps the world positions of that camera's
/// top-left and bottom-right screen corners, which PositionObjectScript pins UI objects to.
/// </summary>
public class UICameraProperties : MonoBehaviour
{
	public Vector3 CameraTopLeftWorldPos;
	public Vector3 CameraBottomRightWorldPos;

	/// <summary>
	/// The view's size in world units, from the two corners.
	/// </summary>
	public float CameraWidth;
	public float CameraHeight;

	void Awake()
	{
		CalculateCameraCorners();
	}

	/// <summary>
	/// The camera measured: the one on this object, else the UI camera the level's builder gave
	/// SceneManager.
	/// </summary>
	public Camera UICamera
	{
		get
		{
			Camera own = GetComponent<Camera>();
			if (own != null)
			{
				return own;
			}

			// SceneManager's own search for the UI camera looks at this object's camera only, so this
			// cannot loop.
			SceneManager sceneManager = Accessor.SceneManagerScript;
			return sceneManager != null ? sceneManager.SecondCamera : null;
		}
	}

	/// <summary>
	/// Measures the corners again, for use after the screen size or the camera changed. Objects placed
	/// in Start read the values measured in Awake.
	/// </summary>
	public void CalculateCameraCorners()
	{
		Camera cam = UICamera;
		if (cam == null)
		{
			return;
		}

		// An orthographic UI camera gives the same x and y at any distance.
		CameraTopLeftWorldPos = cam.ScreenToWorldPoint(new Vector3(0f, Screen.height, 0f));
		CameraBottomRightWorldPos = cam.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f));

		CameraWidth = Mathf.Abs(CameraBottomRightWorldPos.x - CameraTopLeftWorldPos.x);
		CameraHeight = Mathf.Abs(CameraTopLeftWorldPos.y - CameraBottomRightWorldPos.y);
	}
}
