/*
 * Slides a background layer along x in proportion to a 0-to-1 progress value, spread over the
 * ground span less the layer's own width between its _LeftBound and _RightBound children. Start
 * places the layer at the low end, and MovePlane clamps the progress before applying it.
 */
using UnityEngine;

public class MoveLayerScript : MonoBehaviour
{

	private GameObject LeftBound;
	private GameObject RightBound;
	
	private float totalDist;
	private float initialPositionX;
	public float dampTime = 0.7f;

	private float minBoundX;
	private float maxBoundX;

	private float halfWidth;

	void Awake()
	{
		LeftBound = transform.FindChild("_LeftBound").gameObject;
		RightBound = transform.FindChild("_RightBound").gameObject;

		maxBoundX = Accessor.GroundLeftBound.transform.position.x;
		minBoundX = Accessor.GroundRightBound.transform.position.x;
	}

	void Start()
	{
		// Example: ground x from -10 to 10 and a layer 6 wide give a start x of -7 and totalDist
		// 14, so progress 0.5 puts the layer at 0.
		initialPositionX = minBoundX + Mathf.Abs(RightBound.transform.position.x - LeftBound.transform.position.x) / 2f;
		transform.position = new Vector3(initialPositionX, transform.position.y, transform.position.z);

		totalDist = Mathf.Abs(maxBoundX - minBoundX) - Mathf.Abs(RightBound.transform.position.x - LeftBound.transform.position.x);

		halfWidth = Accessor.CalculateCameraFrustumScript.cameraWidth / 2f;
	}

	public float CalculatePossibleX(bool isMax)
	{
		// The max comes from the left child less half the camera width, the min from the right
		// child plus it.
		if (isMax == true)
			return LeftBound.transform.position.x - halfWidth;
		return RightBound.transform.position.x + halfWidth;
	}

	public void MovePlane(float distPercentage)
	{
		Vector3 pos = transform.position;
		Vector3 targetPos = new Vector3();
		if (distPercentage > 1f)
			distPercentage = 1f;
		else if (distPercentage < 0f)
			distPercentage = 0f;
		targetPos.x = initialPositionX + (distPercentage * totalDist);
		targetPos.y = pos.y;
		targetPos.z = pos.z;

		transform.position = targetPos;
	}
    
}
