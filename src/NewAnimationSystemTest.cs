/*
 * Moves this object along +x at a speed that drops as the first grandchild's y scale rises. Awake
 * starts a coroutine that samples that scale over one length of the "walk" clip to find its range,
 * and FixedUpdate moves the object only after that sampling ends.
 */
using UnityEngine;
using System.Collections;

public class NewAnimationSystemTest : MonoBehaviour {

	public float speedCoef;
	
	private Vector3 moveDirection;
	private Transform mon_body_transform;
	private float minScale;
	private float maxScale;

	private bool canMove;
	#region CALLED
	void Awake () {
	
		mon_body_transform = transform.GetChild(0).GetChild(0);
		moveDirection = new Vector3(1f,0f,0f);
		StartCoroutine(FindMinAndMixValues());

	}
	void Start () {
	
	}

	void Update () {
	
	}

	#endregion

	/// <summary>
	/// The y scale is read once per frame for the walk clip's length, widening minScale and
	/// maxScale. canMove is set at the end.
	/// </summary>
	private IEnumerator FindMinAndMixValues()
	{
		

		float startTime = Time.time;
		maxScale = 0f;
		minScale = float.PositiveInfinity;

		while(Time.time - startTime < animation["walk"].length)
		{
			Vector3 scale = mon_body_transform.localScale;

			if(scale.y < minScale)
			{
				minScale = scale.y;
				
			}
			if(scale.y > maxScale)
			{
				maxScale = scale.y;
			}
		
			yield return null;
		}
		canMove = true;
		
	}


	void FixedUpdate()
	{
		if(canMove)
		{
			MoveMonomon();
		}

	

	}


	private void MoveMonomon()
	{
		
		Vector3 scaleControl = mon_body_transform.localScale;
		Vector3 newPos = transform.position;

		// Speed is scaled by one minus the scale's position in its range. With min 1, max 1.2 and
		// a current 1.1, the factor is 0.5. It is full speed at the minimum, zero at the maximum,
		// and full speed when the range is zero.
		float speedController = (maxScale-minScale) > 0f ? 1 - (( (scaleControl.y - minScale) / (maxScale-minScale))) : 1f ;
		Debug.Log(speedController);


		newPos += moveDirection * speedCoef * speedController * Time.fixedDeltaTime ;
		transform.position = newPos;
	}
}
