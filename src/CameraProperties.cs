/*
 * Stores the main camera's visible height in world units, measured once in Awake as the distance
 * between the world y of the screen's bottom and top edges.
 */
using UnityEngine;

public class CameraProperties : MonoBehaviour 
{
	public float CameraHeight;

	void Awake()
	{
		CalculateCameraHeight();
	}

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}

	private void CalculateCameraHeight()
	{
		var camPos0 = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(Vector3.zero).y;
		var camPos1 = Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y;

		CameraHeight = Mathf.Abs(camPos1 - camPos0);
	}
}
