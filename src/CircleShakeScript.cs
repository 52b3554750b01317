/*
 * Shakes this transform and a linked Character transform by easing both toward random offsets that
 * are re-picked every ShakeFrequency seconds. SetShaker, called directly or after ShakeStar's
 * random delay, turns shaking on and fixes a clamp box around the current local position.
 * StartShake then runs until isShakeActive is cleared, and afterwards eases both transforms back
 * to where they began. ControlAmount ramps the position amplitudes up from zero or down to zero
 * over a set time while StartShake reads them at each pick, and StartControlAmount restarts the
 * whole chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CircleShakeScript : MonoBehaviour 
{
	public Transform Character;
	public float shakeStartDelay;
	public double RotateAmountX, RotateAmountY, RotateAmountZ;
	public double PositionAmountX, PositionAmountY, PositionAmountZ;

	private int _nextSign;
	private double _nextNumber;
	public float TotalShakeTime, ShakeFrequency;
	private Vector3 targetPosition, lumTargetPosition, targetRotation;
	public float SmoothRotateTime;
	public float SmoothPosTime;
	public bool isShakeActive, isCoroutineStarted;
	private float minX, maxX;
	public Transform trans;
	public float ControlAmountTime;
	public int Priority;
	private bool isCorrected;

	/// <summary>
	/// _initPos and _lumInitPos are the positions to return to; _minVector and _maxVector bound
	/// this transform's targets.
	/// </summary>
	private Vector3 _initPos, _lumInitPos, _minVector, _maxVector;

	private void Awake()
	{

	}

	public IEnumerator ShakeStar(float minDelay, float maxDelay)
	{
		yield return new WaitForSeconds(Utilities.NextFloat(minDelay, maxDelay));
		SetShaker();
	}

	private void SetShaker()
	{
		isShakeActive = true;
		InitShakerVars(new Vector3((float)RotateAmountX, (float)RotateAmountY, (float)RotateAmountZ), new Vector3((float)PositionAmountX, (float)PositionAmountY, (float)PositionAmountZ), ShakeFrequency, SmoothRotateTime, SmoothPosTime, 1);
	}

	public void InitShakerVars(Vector3 rot, Vector3 pos, float shakeFreq, float smoothRotTime, float smoothPosTime, int priority)
	{
		RotateAmountX = rot.x;
		RotateAmountY = rot.y;
		RotateAmountZ = rot.z;

		PositionAmountX = pos.x;
		PositionAmountY = pos.y;
		PositionAmountZ = pos.z;

		ShakeFrequency = shakeFreq;

		SmoothRotateTime = smoothRotTime;
		SmoothPosTime = smoothPosTime;

		Priority = priority;

		// The box is centred on the local position at call time, so calling this mid-shake moves
		// the box along with the displaced position.
		_maxVector.x = transform.localPosition.x + (float)PositionAmountX;
		_maxVector.y = transform.localPosition.y + (float)PositionAmountY;
		_maxVector.z = transform.localPosition.z + (float)PositionAmountZ;

		_minVector.x = transform.localPosition.x - (float)PositionAmountX;
		_minVector.y = transform.localPosition.y - (float)PositionAmountY;
		_minVector.z = transform.localPosition.z - (float)PositionAmountZ;
	}

	public IEnumerator StartShake()
	{
		// Starting delta at ShakeFrequency makes the first target get picked on the first frame.
		float delta = ShakeFrequency;
		Vector3 posVelocity = new Vector3(0, 0, 0);

		// Start positions are recorded before any movement so that ReturnOriginalCoroutine can
		// restore them.
		_initPos = transform.localPosition;
		_lumInitPos = Character.transform.localPosition;
		while (isShakeActive)
		{
			#region position
			delta += Time.deltaTime;
			if (delta >= ShakeFrequency)
			{
				_nextSign++;
				_nextSign %= 2;

				// NextDouble in [0,1) times 2A minus A gives an offset in [-A, A); with A = 0.3
				// and a draw of 0.25, the offset is -0.15.
				float nextXPosition = (float)(Utilities.R.NextDouble() * (PositionAmountX - (-PositionAmountX)) - PositionAmountX);
				float nextYPosition = (float)(Utilities.R.NextDouble() * (PositionAmountY - (-PositionAmountY)) - PositionAmountY);
				float nextZPosition = (float)(Utilities.R.NextDouble() * (PositionAmountZ - (-PositionAmountZ)) - PositionAmountZ);

				targetPosition = new Vector3(nextXPosition, nextYPosition, nextZPosition);
				// The offset is added to the current, already displaced position, so the result is
				// clamped to the box set in InitShakerVars.
				targetPosition += transform.localPosition;

				lumTargetPosition = new Vector3(nextXPosition, nextYPosition, nextZPosition);
				// The Character gets the same offset from its own current position, without
				// clamping.
				lumTargetPosition += Character.transform.localPosition;

				#region Test
				if (targetPosition.x > _maxVector.x)
					targetPosition.x = _maxVector.x;
				if (targetPosition.x < _minVector.x)
					targetPosition.x = _minVector.x;
				if (targetPosition.y > _maxVector.y)
					targetPosition.y = _maxVector.y;
				if (targetPosition.y < _minVector.y)
					targetPosition.y = _minVector.y;
				if (targetPosition.z > _maxVector.z)
					targetPosition.z = _maxVector.z;
				if (targetPosition.z < _minVector.z)
					targetPosition.z = _minVector.z;
				#endregion

				// Keeping the remainder instead of zeroing it holds picks to one per
				// ShakeFrequency on average despite uneven frames.
				delta %= ShakeFrequency;
			}
			transform.localPosition = Vector3.SmoothDamp(transform.localPosition, targetPosition, ref posVelocity, SmoothPosTime);
			#region monster and lum position
			Character.transform.localPosition = Vector3.SmoothDamp(Character.transform.localPosition, lumTargetPosition, ref posVelocity, SmoothPosTime);
			#endregion
			#endregion

			yield return new WaitForEndOfFrame();
		}
		yield return StartCoroutine(ReturnOriginalCoroutine());
	}

	public IEnumerator ReturnOriginalCoroutine()
	{
		Vector3 posVelocity = new Vector3(0, 0, 0);
		bool shouldCont = true;

		while (shouldCont)
		{
			transform.localPosition = Vector3.SmoothDamp(transform.localPosition, _initPos, ref posVelocity, SmoothPosTime);
			Character.transform.localPosition = Vector3.SmoothDamp(Character.transform.localPosition, _lumInitPos, ref posVelocity, SmoothPosTime);

			// The loop ends only when this transform reaches its start exactly; the lines after it
			// snap both transforms home.
			if (transform.localPosition == _initPos)
			{
				shouldCont = false;
			}
			yield return null;
		}

		transform.localPosition = _initPos;
		Character.transform.localPosition = _lumInitPos;
	}

	public IEnumerator ControlAmount(float time, Change change)
	{
		ControlAmountTime = time;

		// Increase starts the amplitudes at zero; Decrease and Stable start them at their current
		// values.
		double curRotationX = change == Change.Increase ? 0 : RotateAmountX;
		double curRotationY = change == Change.Increase ? 0 : RotateAmountY;
		double curRotationZ = change == Change.Increase ? 0 : RotateAmountZ;

		double curPosX = change == Change.Increase ? 0 : PositionAmountX;
		double curPosY = change == Change.Increase ? 0 : PositionAmountY;
		double curPosZ = change == Change.Increase ? 0 : PositionAmountZ;

		float deltaTime = 0;
		float curTime = 0;

		float stepRotX = (float)(RotateAmountX * deltaTime / time);
		float stepRotY = (float)(RotateAmountY * deltaTime / time);
		float stepRotZ = (float)(RotateAmountZ * deltaTime / time);

		float stepPosX = (float)(PositionAmountX * deltaTime / time);
		float stepPosY = (float)(PositionAmountY * deltaTime / time);
		float stepPosZ = (float)(PositionAmountZ * deltaTime / time);

		// The original amplitudes are copied before the fields are overwritten, so each frame's
		// step is a fixed share of them.
		double rotateAmountX = RotateAmountX;
		double rotateAmountY = RotateAmountY;
		double rotateAmountZ = RotateAmountZ;
		double positionAmountX = PositionAmountX;
		double positionAmountY = PositionAmountY;
		double positionAmountZ = PositionAmountZ;


		RotateAmountX = curRotationX;
		RotateAmountY = curRotationY;
		RotateAmountZ = curRotationZ;

		PositionAmountX = curPosX;
		PositionAmountY = curPosY;
		PositionAmountZ = curPosZ;

		StartCoroutine(StartShake());
		if (change == Change.Decrease)
		{
			while (curTime < ControlAmountTime)
			{
				deltaTime = Time.deltaTime;
				curTime += deltaTime;

				// Each frame changes the amplitude by original × frameTime / time; e.g. 0.2 over 2
				// s at 0.02 s frames moves it 0.002 per frame and reaches zero after 100 frames.
				stepRotX = (float)(rotateAmountX * deltaTime / time);
				stepRotY = (float)(rotateAmountY * deltaTime / time);
				stepRotZ = (float)(rotateAmountZ * deltaTime / time);

				stepPosX = (float)(positionAmountX * deltaTime / time);
				stepPosY = (float)(positionAmountY * deltaTime / time);
				stepPosZ = (float)(positionAmountZ * deltaTime / time);

				curRotationX -= stepRotX;
				curRotationY -= stepRotY;
				curRotationZ -= stepRotZ;

				curPosX -= stepPosX;
				curPosY -= stepPosY;
				curPosZ -= stepPosZ;

				RotateAmountX = curRotationX;
				RotateAmountY = curRotationY;
				RotateAmountZ = curRotationZ;

				PositionAmountX = curPosX;
				PositionAmountY = curPosY;
				PositionAmountZ = curPosZ;

				yield return null;
			}
			// Clearing the flag makes StartShake leave its loop and ease back to the start
			// positions.
			isShakeActive = false;
		}
		else if (change == Change.Increase)
		{
			while (curTime < ControlAmountTime)
			{
				deltaTime = Time.deltaTime;
				curTime += deltaTime;

				stepRotX = (float)(rotateAmountX * deltaTime / time);
				stepRotY = (float)(rotateAmountY * deltaTime / time);
				stepRotZ = (float)(rotateAmountZ * deltaTime / time);

				stepPosX = (float)(positionAmountX * deltaTime / time);
				stepPosY = (float)(positionAmountY * deltaTime / time);
				stepPosZ = (float)(positionAmountZ * deltaTime / time);

				curRotationX += stepRotX;
				curRotationY += stepRotY;
				curRotationZ += stepRotZ;

				curPosX += stepPosX;
				curPosY += stepPosY;
				curPosZ += stepPosZ;

				RotateAmountX = curRotationX;
				RotateAmountY = curRotationY;
				RotateAmountZ = curRotationZ;

				PositionAmountX = curPosX;
				PositionAmountY = curPosY;
				PositionAmountZ = curPosZ;

				yield return new WaitForEndOfFrame();
			}
			isShakeActive = false;
		}
		else
		{
			// Stable keeps the amplitudes fixed and only waits, so the shake keeps running after
			// the time ends.
			while (curTime < ControlAmountTime)
			{
				curTime += Time.deltaTime;

				yield return new WaitForEndOfFrame();
			}
		}
	}

	public void StartControlAmount(float posAmountX, float posAmountY, float time, Change change)
	{
		// Stopping every coroutine first keeps an older shake, ramp or return from moving the same
		// transforms.
		StopAllCoroutines();

		// Only the X and Y amplitudes are replaced and Z keeps its previous value; SetShaker
		// rebuilds the clamp box from them before the ramp starts.
		PositionAmountX = posAmountX;
		PositionAmountY = posAmountY;

		SetShaker();
		StartCoroutine(ControlAmount(time, change));
	}

	public enum Change
	{
		Increase,
		Decrease,
		Stable
	}
}
