/*
 * Drives vertical drag-scrolling of the store content and the glide or snap-back after release.
 * UpdateFrame polls the mouse, and CheckMouseInput moves through StartScrolling, ContinueScrolling
 * and FinishScrolling, with curAction recording the phase. While dragging, the object's y follows
 * the pointer's world y minus the grab offset, and damper slows it once the bounds are crossed. On
 * release, FinishScrolling turns the last few samples in _lastMovements into a speed. That speed
 * either starts the SwipeCo glide or, when the store sits out of bounds, starts MoveBackToBounds.
 * CheckOutOfBounds compares the store's top and bottom bound objects with the camera edges, and
 * every phase uses it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoreMovementScript : MonoBehaviour
{
	public GameObject tabConrainter;

	private int _previousCenter;
	private int _curCenter;

	/// <summary>
	/// Holds at most three samples once dragging continues, since older ones are dropped;
	/// FinishScrolling takes the newest minus the oldest to get the fling distance and duration.
	/// </summary>
	private List<KeyValuePair<float, float>> _lastMovements; // first value is position, second value is time

	public float swipeVelocityConst = 5f;
	public float swipeAcc = 0.15f;
	public float maxSwipeVelocity = 5f;
	/// <summary>
	/// Divides how far the carrier may travel past the interval limits: 1 leaves it unchanged,
	/// CalculateDamper sets 6 during an out-of-bounds drag, and SwipeCo sets 15.
	/// </summary>
	public float damper = 1;

	private Vector3 _prevRotation;
	private Vector3 _currentMousePos;
	private Vector3 _prevMousePos;
	private Vector3 _currentPos;
	private Vector3 _prevPos;
	private Vector2 sfirstTouchPos;

	private float swipeVelocity;
	private float tempSwipeVelocity;

	private Vector3 swipeVector;
	private float scrollStartTime;
	private Vector3 swipeTargetPos;

	private Vector3 _carrierStartPos;
	private Vector3 _carrierEndPos;

	public float MaxCarrierPos = 15;
	public float CenterItemOperationsWaitTime = 0.3f;
	public float SlideTitleTime = 0.8f;
	public float MinSpeed = 0.5f;
	public float SpeedCoeff = 0.6f;

	public float MoveBackSpeed;

	public float maxDistanceFromBounds = 1;
	/// <summary>
	/// Camera edges pulled inward by maxDistanceFromBounds, set once in Awake: a camera top of 5
	/// with a margin of 1 gives a topBoundY of 4.
	/// </summary>
	private float topBoundY;
	private float bottomBoundY;

	public bool isBuyButtonPressed;

	private Vector3 interval;

	public float bottomInterval;

	public float topInterval;

	public float storeItemBottomInterval;
	public float storeItemTopInterval;

	/// <summary>
	/// Stays -1 until a touch begins; CheckTouchInput then follows the finger that most recently
	/// began.
	/// </summary>
	private int lastFingerId = -1;

	public StoreSectionEnum selectedStoreSectionEnum;

	private CurActionEnum curAction = CurActionEnum.Idle;

	private Vector3 _initPos;

	/// <summary>
	/// Kept so that a new drag or a new section jump can stop the running ease before starting its
	/// own movement.
	/// </summary>
	private Task _goToSectionTask;

	private void Awake()
	{
		_lastMovements = new List<KeyValuePair<float, float>>();

		// These limits are computed only once, so later camera moves do not change them.
		topBoundY = Accessor.StoreScript.CameraTopWorld.y - maxDistanceFromBounds;
		bottomBoundY = Accessor.StoreScript.CameraBottomWorld.y + maxDistanceFromBounds;

		// Gaps between the bound objects and the camera edges at start; ContinueScrolling uses
		// their negatives as the y thresholds where damping applies.
		bottomInterval = Accessor.StoreScript.bottomBound.transform.position.y - Accessor.StoreScript.CameraBottomWorld.y;
		topInterval = Accessor.StoreScript.topBound.transform.position.y - Accessor.StoreScript.CameraTopWorld.y;

		// Offsets from this carrier to each bound object; SwipeCo uses them to turn a bound limit
		// into a carrier target y.
		storeItemTopInterval = Accessor.StoreScript.topBound.transform.position.y - transform.position.y;
		storeItemBottomInterval = transform.position.y - Accessor.StoreScript.bottomBound.transform.position.y;

		// Base position that GoToSelectedSection adds section offsets to.
		_initPos = transform.position;
	}

	private void Start()
	{
	}

	public void UpdateFrame()
	{
		CheckMouseInput();
	}

	/// <summary>
	/// Runs at most one phase per frame. A press or held button while idle and off the tab buttons
	/// starts a drag, holding continues it, and release finishes it. A pressed buy button blocks
	/// everything after the start check.
	/// </summary>
	private void CheckMouseInput()
	{
		//new action begin.	
		if (!isBuyButtonPressed && curAction == CurActionEnum.Idle &&
			(Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)) &&
			!Utilities.RayCastToButtons(tabConrainter))
		{
			// Stops any running swipe or move-back coroutine so it does not fight the drag for
			// transform.position.
			StopAllCoroutines();

			if (_goToSectionTask != null)
			{
				_goToSectionTask.Stop();
			}

			StartScrolling(Input.mousePosition);
			return;
		}

		if (isBuyButtonPressed)
		{
			return;
		}

		if ((curAction == CurActionEnum.StartScrolling || curAction == CurActionEnum.ContinueScrolling) && Input.GetMouseButton(0))
		{
			ContinueScrolling(Input.mousePosition);
			return;
		}

		if (isBuyButtonPressed)
		{
			return;
		}

		//action is finished.
		if ((curAction == CurActionEnum.StartScrolling || curAction == CurActionEnum.ContinueScrolling) && !Input.GetMouseButton(0))
		{
			FinishScrolling(Input.mousePosition);
		}
	}

	private void CheckTouchInput()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.touches[i].phase == TouchPhase.Began)
			{
				lastFingerId = Input.touches[i].fingerId;
			}
		}

		var touch = Input.touches.ToList().Find(v => v.fingerId == lastFingerId);

		//new action begin.
		if (touch.phase == TouchPhase.Began)
		{
			StopAllCoroutines();
			StartScrolling(touch.position, true);
		}
		else if ((curAction == CurActionEnum.StartScrolling || curAction == CurActionEnum.ContinueScrolling) && 
			(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary))
		{
			ContinueScrolling(touch.position);
		}
		//action is finished.
		else if (curAction == CurActionEnum.ContinueScrolling &&
			(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
		{
			FinishScrolling(touch.position);
		}
	}

	/// <summary>
	/// Records the first sample and the grab offset interval. When already out of bounds, the
	/// pointer y is shifted by three times the overshoot: with an overshoot of 0.5 at Top, interval
	/// grows by 1.5, so the first followed carrier y lands 1.5 lower than a plain grab would give.
	/// </summary>
	private void StartScrolling(Vector3 inputPos, bool isTouch = false)
	{
		curAction = CurActionEnum.StartScrolling;
		
		_lastMovements.Clear();
		_currentMousePos = inputPos;
		_currentPos = Camera.main.ScreenToWorldPoint(_currentMousePos);
		_lastMovements.Add(new KeyValuePair<float, float>(_currentPos.y, Time.time));

		_carrierStartPos = transform.position;

		// Precedence reads as !isTouch || (isTouch && touchCount == 0), so mouse input always
		// applies the shift.
		if (!isTouch || isTouch && Input.touchCount == 0)
		{
			float distance;
			StoreBoundEnum storeBound = CheckOutOfBounds(out distance);
			if (storeBound == StoreBoundEnum.Top)
			{
				_currentPos.y += distance * 3;
			}
			else if (storeBound == StoreBoundEnum.Bottom)
			{
				_currentPos.y -= distance * 3;
			}
		}
		
		interval = _currentPos - _carrierStartPos;
	}

	/// <summary>
	/// Moves the carrier so the grabbed point stays under the pointer, then damps overshoot. With
	/// bottomInterval 2, a proposed y of -1 and damper 6, -1 &gt;= -2, so y becomes -2 + 1/6 ≈
	/// -1.83. With damper 1 both branches leave y unchanged.
	/// </summary>
	private void ContinueScrolling(Vector3 inputPos)
	{
		curAction = CurActionEnum.ContinueScrolling;
		
		_currentMousePos = inputPos;
		_currentPos = Camera.main.ScreenToWorldPoint(_currentMousePos);
		_lastMovements.Add(new KeyValuePair<float, float>(_currentPos.y, Time.time));
		if (_lastMovements.Count > 3)
		{
			_lastMovements.RemoveAt(0);
		}
		
		Vector3 newCarrierPosition = transform.position;
		newCarrierPosition.y = _currentPos.y - interval.y;

		float distance;
		// Passes this frame's proposed move so the test checks where the bounds would end up, not
		// where they are now.
		StoreBoundEnum storeBound = CheckOutOfBounds(out distance, newCarrierPosition.y - transform.position.y);
		if (storeBound != StoreBoundEnum.None)
		{
			CalculateDamper();
		}
		else
		{
			damper = 1;
		}

		if (newCarrierPosition.y >= -bottomInterval)
		{
			newCarrierPosition.y = -bottomInterval + (newCarrierPosition.y + bottomInterval) / damper;
		}
		else if (newCarrierPosition.y <= -topInterval)
		{
			newCarrierPosition.y = -topInterval + (newCarrierPosition.y + topInterval) / damper;
		}
		
		transform.position = newCarrierPosition;
	}

	private void CalculateDamper()
	{
		damper = 6;
	}

	/// <summary>
	/// Speed is distance over elapsed time, compressed by log10(|10v|+1) * SpeedCoeff, so it is
	/// never negative and the direction comes from distance. Example: 2 units over 0.1 s gives v =
	/// 20, then log10(201) * 0.6 ≈ 1.38, so distance becomes 2.76.
	/// </summary>
	private void FinishScrolling(Vector3 inputPos)
	{
		_currentMousePos = inputPos;
		_currentPos = Camera.main.ScreenToWorldPoint(_currentMousePos);
		_lastMovements.Add(new KeyValuePair<float, float>(_currentPos.y, Time.time));
		if (_lastMovements.Count > 3)
		{
			_lastMovements.RemoveAt(0);
		}
		
		float distance = _lastMovements[_lastMovements.Count - 1].Key - _lastMovements[0].Key;
		float elapsedTime = _lastMovements[_lastMovements.Count - 1].Value - _lastMovements[0].Value;

		float speed = distance / elapsedTime;
		speed = Mathf.Log10(Mathf.Abs(speed * 10) + 1) * SpeedCoeff;
		
		float time = Mathf.Abs(speed / swipeAcc);

		distance = distance * speed;

		// Only a drag that reached ContinueScrolling can fling or snap back; a press released
		// before any move just returns to Idle.
		if (curAction == CurActionEnum.ContinueScrolling)
		{
			// Flings only when fast enough and when both bound objects are still within the inset
			// camera limits.
			if (Mathf.Abs(speed) > MinSpeed && 
				Accessor.StoreScript.topBound.transform.position.y >= topBoundY && 
				Accessor.StoreScript.bottomBound.transform.position.y <= bottomBoundY)
			{
				swipeTargetPos = transform.position;
				swipeTargetPos.y += distance;

				// Started by name so that GoToSelectedSection can stop it with
				// StopCoroutine("SwipeCo").
				StartCoroutine("SwipeCo", time * 12.5f);
			}
			else
			{
				float outBoundDistance;
				StoreBoundEnum storeBound = CheckOutOfBounds(out outBoundDistance);
				Vector3 targetPos = Vector3.zero;
				if (storeBound != StoreBoundEnum.None)
				{
					if (storeBound == StoreBoundEnum.Top)
					{
						targetPos = transform.position;
						targetPos.y += outBoundDistance;
					}
					else if (storeBound == StoreBoundEnum.Bottom)
					{
						targetPos = transform.position;
						targetPos.y -= outBoundDistance;
					}

					StartCoroutine(MoveBackToBounds(outBoundDistance, targetPos));
				}
			}
		}
		
		// Set in every case so the next press can start a new drag.
		curAction = CurActionEnum.Idle;
	}

	/// <summary>
	/// Eases from the current position toward swipeTargetPos with an ease-out cubic curve. On the
	/// first frame predicted to cross a bound, the step, the remaining target offset and the
	/// remaining time are divided by 15. The target is then clamped so the bound object lands on
	/// topBoundY or bottomBoundY. After the loop, any overshoot left over is handed to
	/// MoveBackToBounds.
	/// </summary>
	public IEnumerator SwipeCo(float time)
	{
		float curTime = 0;
		Vector3 startPos = transform.position;

		bool newDistanceCalculated = false;

		float distance;
		StoreBoundEnum storeBound = CheckOutOfBounds(out distance);
		
		while (curTime < time)
		{
			// Dividing by timeScale keeps the glide length in unscaled time.
			curTime += Time.deltaTime / Time.timeScale;
			
			// Leaves the loop without applying the last step; the check after the loop handles any
			// overshoot that remains.
			if (curTime > time)
			{
				break;
			}

			var stepIterator = Utilities.EaseOutCubic(0, 1, curTime, time);
			Vector3 newPosition = Vector3.Lerp(startPos, swipeTargetPos, stepIterator);
			
			Vector3 newInterval = newPosition - transform.position;
			
			storeBound = CheckOutOfBounds(out distance, newInterval.y);

			// newDistanceCalculated limits this adjustment to once per glide.
			if (!newDistanceCalculated && storeBound != StoreBoundEnum.None)
			{
				damper = 15;
				newInterval /= damper;
				newPosition = transform.position + newInterval;

				Vector3 vectorDist = swipeTargetPos - transform.position;

				vectorDist /= damper;

				float remainingTime = time - curTime;
				remainingTime /= damper;

				time = curTime + remainingTime;
				swipeTargetPos = transform.position + vectorDist;


				float defaultSwipeTargetPos = swipeTargetPos.y;
				// top bound
				if (swipeTargetPos.y + storeItemTopInterval < topBoundY)
				{
					swipeTargetPos.y = topBoundY - storeItemTopInterval;

					// Scales the remaining time by the ratio of the clamped y to the unclamped y:
					// 0.4 s with y going from 4 to 3 becomes 0.3 s, with a floor of four frames.
					remainingTime = remainingTime * swipeTargetPos.y / defaultSwipeTargetPos;
					remainingTime = remainingTime < Time.deltaTime * 4f ? Time.deltaTime * 4f : remainingTime;
					time = curTime + remainingTime;

					stepIterator = Utilities.EaseOutCubic(0, 1, curTime, time);
					newPosition = Vector3.Lerp(startPos, swipeTargetPos, stepIterator);
				}
				// bottom bound
				else if (swipeTargetPos.y - storeItemBottomInterval > bottomBoundY)
				{
					swipeTargetPos.y = bottomBoundY + storeItemBottomInterval;

					remainingTime = remainingTime * swipeTargetPos.y / defaultSwipeTargetPos;
					remainingTime = remainingTime < Time.deltaTime * 4f ? Time.deltaTime * 4f : remainingTime;

					time = curTime + remainingTime;

					stepIterator = Utilities.EaseOutCubic(0, 1, curTime, time);
					newPosition = Vector3.Lerp(startPos, swipeTargetPos, stepIterator);
				}

				newDistanceCalculated = true;
			}
			
			transform.position = newPosition;
			yield return null;
		}

		storeBound = CheckOutOfBounds(out distance);
		if (storeBound != StoreBoundEnum.None)
		{
			Vector3 targetPos = Vector3.zero;
			if (storeBound == StoreBoundEnum.Top)
			{
				targetPos = transform.position;
				targetPos.y += distance;
			}
			else if (storeBound == StoreBoundEnum.Bottom)
			{
				targetPos = transform.position;
				targetPos.y -= distance;
			}

			StartCoroutine(MoveBackToBounds(distance, targetPos));
		}
	}

	/// <summary>
	/// Stops the fling and any previous section ease. It then targets _initPos.y plus the section's
	/// start offset plus 3.46, and waits while a Task runs Utilities.EaseFuncPos with EaseOutExpo.
	/// </summary>
	public IEnumerator GoToSelectedSection()
	{
		StopCoroutine("SwipeCo");

		if (_goToSectionTask != null)
		{
			_goToSectionTask.Stop();
		}

		Vector3 targetPos = transform.position;
		targetPos.y = _initPos.y + Accessor.StoreScript.sectionStartPos[selectedStoreSectionEnum].y + 3.46f;
		_goToSectionTask = new Task(Utilities.EaseFuncPos(gameObject, targetPos, 0, 1f, 0f, 0.5f, Utilities.EaseOutExpo), true);
		yield return _goToSectionTask.task.StartAndWait();
	}

	/// <summary>
	/// Duration is 2/(1+distance), capped at 0.78: a distance of 3 gives 0.5 s, while a distance of
	/// 1 gives 1.0 and is capped. The final assignment lands exactly on the target.
	/// </summary>
	public IEnumerator MoveBackToBounds(float distance, Vector3 targetPos)
	{
		float time = 2f / (1 + distance);
		if (time > 0.78f)
		{
			time = 0.78f;
		}

		float curTime = 0;
		Vector3 startPos = transform.position;

		while (curTime < time)
		{
			curTime += Time.deltaTime / Time.timeScale;

			var stepIterator = Utilities.EaseOutCubic(0, 1, curTime, time);
			transform.position = Vector3.Lerp(startPos, targetPos, stepIterator);

			yield return null;
		}

		transform.position = targetPos;
	}

	/// <summary>
	/// Checks the bottom edge first, so Top is reported only when the bottom is fine.
	/// additionalDistance shifts both bound objects by a proposed move, and distance is the
	/// absolute gap past the camera edge, or 0 for None.
	/// </summary>
	public StoreBoundEnum CheckOutOfBounds(out float distance, float additionalDistance = 0)
	{
		StoreBoundEnum res = StoreBoundEnum.None;
		distance = 0;

		if (Accessor.StoreScript.bottomBound.transform.position.y + additionalDistance > Accessor.StoreScript.CameraBottomWorld.y)
		{
			res = StoreBoundEnum.Bottom;
			distance = Mathf.Abs(Accessor.StoreScript.bottomBound.transform.position.y + additionalDistance - Accessor.StoreScript.CameraBottomWorld.y);
		}
		else if (Accessor.StoreScript.topBound.transform.position.y + additionalDistance < Accessor.StoreScript.CameraTopWorld.y)
		{
			res = StoreBoundEnum.Top;
			distance = Mathf.Abs(Accessor.StoreScript.topBound.transform.position.y + additionalDistance - Accessor.StoreScript.CameraTopWorld.y);
		}

		return res;
	}

	/// <summary>
	/// True only when y lies strictly between the camera's bottom and top world edges.
	/// </summary>
	public bool CheckInsideBounds(Vector3 position)
	{
		if (position.y < Accessor.StoreScript.CameraTopWorld.y && position.y > Accessor.StoreScript.CameraBottomWorld.y)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resets the samples and returns to Idle without stopping running coroutines.
	/// </summary>
	public void ClearInputList()
	{
		_lastMovements.Clear();
		curAction = CurActionEnum.Idle;
	}
}
