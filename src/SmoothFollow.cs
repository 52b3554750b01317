using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the game camera's carrier (this object, the game scene camera's parent) along x after the
/// current target: the menu's wandering target, the character, a boss stage's camera target or the
/// end-game speech target. The camera's centre never passes the ground bounds by less than half the
/// view, so the view never shows past them. GroundLeftBound is the "Left" limit and GroundRightBound
/// the "Right" one, whichever has the larger x.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	/// <summary>
	/// The transform followed; ChangeTargetTransform sets it.
	/// </summary>
	public Transform curActiveTarget;

	/// <summary>
	/// Seconds the camera takes to catch up with its target, roughly.
	/// </summary>
	public float dampTime = 0.35f;

	/// <summary>
	/// The fastest the camera moves, in world units a second.
	/// </summary>
	public float maxSpeed = 60f;

	/// <summary>
	/// Where the camera's centre stands from its target along x.
	/// </summary>
	public float xOffset;

	/// <summary>
	/// How far past the camera's side bounds a boss walks off screen.
	/// </summary>
	public float distanceFromLumAndBoss = 5f;

	/// <summary>
	/// The distance along x between the camera and the character, updated each frame.
	/// </summary>
	public float distanceBetweenCharacter;

	/// <summary>
	/// Within this distance the camera counts as arrived at its target.
	/// </summary>
	public float arriveDistance = 0.1f;

	/// <summary>
	/// The most seconds InitNewGame and InitBossStage wait for the camera to arrive before they put it
	/// there.
	/// </summary>
	public float maxArriveWaitTime = 3f;

	/// <summary>
	/// The ground's ends (the level's GroundLeftBound and GroundRightBound) and the camera whose view is
	/// kept between them (the game scene's main camera), looked up when first needed.
	/// </summary>
	private GameObject _leftBound;
	private GameObject _rightBound;
	private Camera _followCamera;

	private Vector3 _velocity;
	private bool _isFollowing = true;

	/// <summary>
	/// Where the camera is heading: its target's x (plus the offset) kept inside the bounds, at the
	/// camera's own y and z. With no target it is where the camera stands.
	/// </summary>
	public Vector3 TargetPos
	{
		get
		{
			Vector3 pos = transform.position;
			if (curActiveTarget != null)
			{
				pos.x = ClampToBounds(curActiveTarget.position.x + xOffset);
			}
			return pos;
		}
	}

	/// <summary>
	/// Left or Right while the camera stands at that bound, else None.
	/// </summary>
	public DirectionEnum IsCamAtBounds
	{
		get
		{
			float leftLimit, rightLimit, inward;
			if (!GetLimits(out leftLimit, out rightLimit, out inward))
			{
				return DirectionEnum.None;
			}

			float x = transform.position.x;
			if ((x - leftLimit) * inward <= arriveDistance)
			{
				return DirectionEnum.Left;
			}
			if ((rightLimit - x) * inward <= arriveDistance)
			{
				return DirectionEnum.Right;
			}
			return DirectionEnum.None;
		}
	}

	/// <summary>
	/// Left or Right when a camera centred at x would pass that bound, else None.
	/// </summary>
	public DirectionEnum IsTargetHigherThanBounds(float x)
	{
		float leftLimit, rightLimit, inward;
		if (!GetLimits(out leftLimit, out rightLimit, out inward))
		{
			return DirectionEnum.None;
		}

		if ((x - leftLimit) * inward < 0f)
		{
			return DirectionEnum.Left;
		}
		if ((rightLimit - x) * inward < 0f)
		{
			return DirectionEnum.Right;
		}
		return DirectionEnum.None;
	}

	/// <summary>
	/// Follows the given transform from now on; with none, the character.
	/// </summary>
	public void ChangeTargetTransform(Transform target = null)
	{
		if (target == null)
		{
			GameObject character = Accessor.Character;
			target = character != null ? character.transform : null;
		}

		curActiveTarget = target;
	}

	/// <summary>
	/// The camera stays where it is until StartFollow.
	/// </summary>
	public void StopFollow()
	{
		_isFollowing = false;
		_velocity = Vector3.zero;
	}

	/// <summary>
	/// The camera follows its target again, from rest.
	/// </summary>
	public void StartFollow()
	{
		_isFollowing = true;
		_velocity = Vector3.zero;
	}

	/// <summary>
	/// A new run or a revive: follows the character and waits until the camera has reached it.
	/// </summary>
	public IEnumerator InitNewGame()
	{
		ChangeTargetTransform(Accessor.Character != null ? Accessor.Character.transform : null);
		StartFollow();
		yield return StartCoroutine(WaitForArrival());
	}

	/// <summary>
	/// A boss stage: waits until the camera has reached the stage's camera target, set just before.
	/// </summary>
	public IEnumerator InitBossStage()
	{
		StartFollow();
		yield return StartCoroutine(WaitForArrival());
	}

	void LateUpdate()
	{
		if (_isFollowing && curActiveTarget != null)
		{
			Vector3 pos = transform.position;
			Vector3 target = pos;
			target.x = TargetPos.x;
			transform.position = Vector3.SmoothDamp(pos, target, ref _velocity, dampTime, maxSpeed, Time.deltaTime);
		}

		GameObject character = Accessor.Character;
		if (character != null)
		{
			distanceBetweenCharacter = Mathf.Abs(transform.position.x - character.transform.position.x);
		}
	}

	/// <summary>
	/// Waits until the camera is within arriveDistance of its target, at most maxArriveWaitTime seconds
	/// of game time, then puts it there.
	/// </summary>
	private IEnumerator WaitForArrival()
	{
		float waited = 0f;
		while (curActiveTarget != null && Mathf.Abs(transform.position.x - TargetPos.x) > arriveDistance && waited < maxArriveWaitTime)
		{
			yield return null;
			waited += Time.deltaTime;
		}

		if (curActiveTarget != null)
		{
			transform.position = TargetPos;
			_velocity = Vector3.zero;
		}
	}

	private float ClampToBounds(float x)
	{
		float leftLimit, rightLimit, inward;
		if (!GetLimits(out leftLimit, out rightLimit, out inward))
		{
			return x;
		}

		if ((x - leftLimit) * inward < 0f)
		{
			return leftLimit;
		}
		if ((rightLimit - x) * inward < 0f)
		{
			return rightLimit;
		}
		return x;
	}

	/// <summary>
	/// The x the camera's centre may reach on each side, and the sign of the way from the left bound
	/// to the right one. False when the level has no bounds.
	/// </summary>
	private bool GetLimits(out float leftLimit, out float rightLimit, out float inward)
	{
		leftLimit = rightLimit = 0f;
		inward = 1f;

		if (_leftBound == null)
		{
			_leftBound = Accessor.GroundLeftBound;
		}
		if (_rightBound == null)
		{
			_rightBound = Accessor.GroundRightBound;
		}
		if (_leftBound == null || _rightBound == null)
		{
			return false;
		}

		float left = _leftBound.transform.position.x;
		float right = _rightBound.transform.position.x;
		inward = right >= left ? 1f : -1f;

		float halfWidth = HalfViewWidth();
		leftLimit = left + inward * halfWidth;
		rightLimit = right - inward * halfWidth;

		// A ground narrower than the view: the camera keeps to the ground's middle.
		if ((rightLimit - leftLimit) * inward < 0f)
		{
			leftLimit = rightLimit = (left + right) / 2f;
		}
		return true;
	}

	private float HalfViewWidth()
	{
		if (_followCamera == null)
		{
			GameObject gameCamera = Accessor.GameSceneMainCamera;
			_followCamera = gameCamera != null ? gameCamera.GetComponent<Camera>() : GetComponentInChildren<Camera>();
		}
		if (_followCamera == null)
		{
			return 0f;
		}

		// Measured at the ground's depth, which matters only for a perspective camera.
		float depth = _leftBound != null ? Mathf.Abs(_leftBound.transform.position.z - _followCamera.transform.position.z) : 0f;
		float leftX = _followCamera.ScreenToWorldPoint(new Vector3(0f, 0f, depth)).x;
		float rightX = _followCamera.ScreenToWorldPoint(new Vector3(_followCamera.pixelWidth, 0f, depth)).x;
		return Mathf.Abs(rightX - leftX) / 2f;
	}
}
