/*
 * Drifts a menu camera target back and forth along x, heading each time for a random point between
 * the ground bounds widened by a screen-edge offset. StartMovement hands this transform to the
 * smooth-follow script and starts the Move loop; StopMovement halts it and calls
 * ChangeTargetTransform with no argument.
 */
using UnityEngine;
using System.Collections;

public class MenuFollowTargetScript : MonoBehaviour
{
	public float dampTime;

	private Vector3 minPos;
	private Vector3 maxPos;
	private Vector3 velocity;

	private void Awake()
	{
		minPos = transform.position;
		minPos.x = Accessor.GroundRightBound.transform.position.x;
		maxPos = transform.position;
		maxPos.x = Accessor.GroundLeftBound.transform.position.x;

		// World x of the screen's right pixel edge; it is taken from minPos and added to maxPos,
		// widening the random range on both ends.
		float expand = Accessor.GameSceneMainCamera.camera.ScreenToWorldPoint(
			new Vector3(Accessor.SceneManagerScript.MainCamera.pixelWidth, 0, 0)).x;
		minPos.x -= expand;
		maxPos.x += expand;
	}

	private void Start()
	{
	}

	public void StartMovement()
	{
		velocity = Vector3.zero;
		Accessor.SmoothFollowScript.ChangeTargetTransform(transform);
		StartCoroutine(Move());
	}

	public void StopMovement()
	{
		StopAllCoroutines();
		Accessor.SmoothFollowScript.ChangeTargetTransform();
	}

	public IEnumerator Move()
	{
		Vector3 targetPos = SelectTargetPos();
		// Eases toward the target at no more than 5 units per second until within 0.2, then starts
		// a fresh Move with a new random x; velocity is not reset, so motion carries into the next
		// leg.
		while (Vector3.Distance(targetPos, transform.position) > 0.2f)
		{
			transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, dampTime, 5f);
			yield return null;
		}
		StartCoroutine(Move());
	}

	private Vector3 SelectTargetPos()
	{
		Vector3 result = transform.position;
		result.x = Utilities.NextFloat(minPos.x, maxPos.x);
		return result;
	}
}
