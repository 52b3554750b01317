/*
 * Places middlePoint once, in Awake, at a point derived from this object and cube1, and draws
 * debug lines that show the construction. A line through the pair's midpoint, perpendicular to the
 * segment between them in the XY plane, is passed to Utilities.ClosestPointsOnTwoLines together
 * with an axis-aligned reference line from one of the objects.
 */
using UnityEngine;


public class BubbleCurveTest : MonoBehaviour {

	public GameObject cube1;
	public GameObject middlePoint;

	private Axis closeAxis;
	private GameObject referenceGameObject;
	private GameObject leftGameObject;
	private Vector3 referenceVect;
	void Start () {
	
	}
	

	public void Awake()
	{
		Vector3 connectingVect = transform.position - cube1.transform.position;
		Vector3 perpens = Vector3.Cross(connectingVect,Vector3.back).normalized;
		Vector3 midPoint = cube1.transform.position + connectingVect/2f;
		// Which cross product is used depends on which object lies further right, so the
		// perpendicular's y is never positive. For example, connectingVect (2,0,0) and (-2,0,0)
		// both give (0,-1,0).
		if (transform.position.x > cube1.transform.position.x)
		{
			leftGameObject = this.gameObject;
			perpens = Vector3.Cross(connectingVect,Vector3.forward).normalized;
		}
		else
		{
			leftGameObject = cube1;
			perpens = Vector3.Cross(connectingVect,Vector3.back).normalized;
		}

		// The midpoint lies half the separation from this object, so this compares the horizontal
		// and vertical gaps. If the pair is taller than wide, the reference is a downward line
		// from this object. Otherwise it is a horizontal line from cube1, pointing left if cube1
		// is the left object and right if not.
		if (Mathf.Abs(midPoint.x - transform.position.x) < Mathf.Abs(midPoint.y - transform.position.y))
		{
			closeAxis = Axis.Y;
			referenceGameObject = this.gameObject;
			referenceVect = new Vector3(0,-1,0);
		}
		else
		{
			closeAxis = Axis.X;
			referenceGameObject = cube1;
			if (leftGameObject == cube1)
				referenceVect = new Vector3(-1,0,0);
			else
				referenceVect = new Vector3(1,0,0);
		}
		Debug.Log(referenceGameObject + "  " + referenceVect);
		Vector3 newVect;     
		Utilities.ClosestPointsOnTwoLines(out newVect,midPoint,perpens,referenceGameObject.transform.position,referenceVect);
		middlePoint.transform.position = newVect;
		Debug.DrawLine(midPoint,midPoint + perpens*10,Color.red,1000);
		Debug.DrawLine(referenceGameObject.transform.position, referenceGameObject.transform.position + referenceVect*10,Color.green,1000);
		Debug.Log(newVect.ToString("F4"));
		Debug.Log(closeAxis);
	}


	// Update is called once per frame
	void Update () {
	
	}
}
