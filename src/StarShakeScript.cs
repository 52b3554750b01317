/*
 * Shakes a star's local position around where it stood when the shake began. ShakeStar waits a
 * random delay, then SetShaker stores the amplitudes and clamp box and starts a ramp through
 * StartControlAmount. ControlAmount sets the starting amplitudes and launches StartShake. It then
 * changes the amplitudes and ShakeFrequency every frame and finally clears isShakeActive.
 * StartShake then eases the star back to its start and restarts StarScript's StarMovement.
 * Rotation amounts are stored and ramped, but only position is moved.
 */
using UnityEngine;
using System.Collections;
using System;

public class StarShakeScript : MonoBehaviour {

	public StarScript starScript;
		
	/// <summary>
	/// Shared by all instances; each Awake replaces it with a new generator.
	/// </summary>
	private static System.Random R;

	public float shakeStartDelay;
	/// <summary>
	/// ControlAmount rewrites these amplitudes every frame while it ramps.
	/// </summary>
	public double RotateAmountX;			//shake Amount
	public double RotateAmountY;
	public double RotateAmountZ;

	public double PositionAmountX;			//shake Amount
	public double PositionAmountY;
	public double PositionAmountZ;

	int _nextSign;
	double _nextNumber;
	public float 	TotalShakeTime;			//shake time
	public float 	ShakeFrequency;			//Frequency(time spent between next changes)

	Vector3 		targetPosition;
	Vector3 		targetRotation;

	public float 	SmoothRotateTime;		//smooth shake Time (lower == shakier, higher == smoother
	public float 	SmoothPosTime;

	public bool isShakeActive;
	public bool isCoroutineStarted;

	private float minX = 0;
	private float maxX = 0;

	public Transform trans;
	
	public float 	ControlAmountTime;
	public enum Change: int { Increase = 0, Decrease = 1, Stable = 2 };		//for ControlAmount function

	public int Priority;

	bool isCorrected;

	Vector3 _initPos;

	/// <summary>
	/// Clamp box set by InitShakerVars: the local position at that moment, plus or minus the
	/// position amplitudes.
	/// </summary>
	Vector3 _minVector;
	Vector3 _maxVector;

	private void Awake()
	{
		R = new System.Random();

		starScript = gameObject.GetComponent<StarScript>();
	}

	public System.Collections.IEnumerator ShakeStar(float minDelay, float maxDelay)
	{
		yield return new WaitForSeconds(Utilities.NextFloat(minDelay, maxDelay));
		SetShaker();
	}

	private void SetShaker()
	{
		isShakeActive = true;
		// Feeds the inspector amplitudes back in, which fixes the clamp box around the current
		// position and sets Priority to 1.
		InitShakerVars(new Vector3((float)RotateAmountX, (float)RotateAmountY, (float)RotateAmountZ),
		                                    new Vector3((float)PositionAmountX, (float)PositionAmountY, (float)PositionAmountZ),
		                                    ShakeFrequency,
		                                    SmoothRotateTime,
		                                    SmoothPosTime,
		                                    1);
		// Ramps up from zero amplitude over TotalShakeTime, and the shake ends when the ramp
		// finishes.
		StartControlAmount(TotalShakeTime, Change.Increase);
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

		// Example: local x of 2 and PositionAmountX of 0.5 give a range of 1.5 to 2.5.
		_maxVector.x = this.transform.localPosition.x + (float)PositionAmountX;
		_maxVector.y = this.transform.localPosition.y + (float)PositionAmountY;
		_maxVector.z = this.transform.localPosition.z + (float)PositionAmountZ;

		_minVector.x = this.transform.localPosition.x - (float)PositionAmountX;
		_minVector.y = this.transform.localPosition.y - (float)PositionAmountY;
		_minVector.z = this.transform.localPosition.z - (float)PositionAmountZ;
	}
	
	public System.Collections.IEnumerator StartShake()
	{
		// Starting at ShakeFrequency makes the first pass pick a target at once.
		float delta = ShakeFrequency;
		Vector3 posVelocity = new Vector3(0, 0, 0);

		_initPos = this.transform.localPosition;

		while(isShakeActive)
		{
			delta += Time.deltaTime;
			if(delta >= ShakeFrequency)
			{	
				_nextSign ++;
				_nextSign %= 2;

				// Uniform value in minus to plus amount: NextDouble in [0,1) times twice the
				// amount, minus the amount. For example, amount 0.4 and a draw of 0.75 give 0.2.
				float nextXPosition = (float)(R.NextDouble() * (PositionAmountX - (-PositionAmountX))-PositionAmountX);
				
				float nextYPosition = (float)(R.NextDouble() * (PositionAmountY-(-PositionAmountY))-PositionAmountY);
				
				float nextZPosition = (float)(R.NextDouble() * (PositionAmountZ-(-PositionAmountZ))-PositionAmountZ);
				
				targetPosition = new Vector3(nextXPosition,nextYPosition,nextZPosition);
				// The offset is taken from the already shaken position, so only the clamp below
				// keeps the star near its starting point.
				targetPosition += transform.localPosition;
                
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

				// Keeps the leftover time instead of zeroing it, so target picks stay on the
				// ShakeFrequency rhythm.
				delta %= ShakeFrequency;
			}

			// posVelocity carries SmoothDamp's velocity across frames. The move toward the target
			// takes roughly SmoothPosTime seconds.
			transform.localPosition = Vector3.SmoothDamp(transform.localPosition,targetPosition,ref posVelocity,SmoothPosTime);
			yield return new WaitForEndOfFrame();
		}

		yield return StartCoroutine(ReturnOriginalCoroutine());
		starScript.StartCoroutine(starScript.StarMovement(0f));
	}

	public System.Collections.IEnumerator ReturnOriginalCoroutine()
	{
		//return object to original position.
		Vector3 posVelocity = new Vector3(0, 0, 0);
		bool shouldCont = true;
		while(shouldCont)
		{
			transform.localPosition = Vector3.SmoothDamp(transform.localPosition,_initPos,ref posVelocity,SmoothPosTime);
			
			// Unity's Vector3 equality is approximate, so the loop ends once SmoothDamp gets close
			// enough, and the line after the loop snaps the star exactly.
			if(transform.localPosition == _initPos)
			{
				shouldCont = false;
			}
			yield return null;
		}
		transform.localPosition = _initPos;
	}


	//controls the rot and pos of Shake.
	public System.Collections.IEnumerator ControlAmount(float time, Change change)
	{
		ControlAmountTime = time;
		
		// Increase starts every amplitude at zero; Decrease starts from the current values.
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
		
		// The full amplitudes are saved so each frame's step is a fixed share of them.
		var tempRotationX = RotateAmountX;
		var tempRotationY = RotateAmountY;
		var tempRotationZ = RotateAmountZ;
		
		var tempPosX = PositionAmountX;
		var tempPosY = PositionAmountY;
		var tempPosZ = PositionAmountZ;
		
		RotateAmountX = curRotationX;
		RotateAmountY = curRotationY;
		RotateAmountZ = curRotationZ;
		
		PositionAmountX = curPosX;
		PositionAmountY = curPosY;
		PositionAmountZ = curPosZ;
		
		// StartShake reads the amplitude fields live, so the ramp below reshapes the running
		// shake.
		StartCoroutine(StartShake());
		
		if ( change == Change.Decrease )
		{
			while (curTime < ControlAmountTime)
			{
				deltaTime = Time.deltaTime;
				curTime += deltaTime;

				// Step is the amplitude times the frame's share of the total time. For example,
				// amplitude 0.4, time 2 s and a 0.02 s frame give 0.004, so the amplitude reaches
				// about zero after 2 s.
				stepRotX = (float)(tempRotationX * deltaTime / time);
				stepRotY = (float)(tempRotationY * deltaTime / time);
				stepRotZ = (float)(tempRotationZ * deltaTime / time);

				stepPosX = (float)(tempPosX * deltaTime / time);
				stepPosY = (float)(tempPosY * deltaTime / time);
				stepPosZ = (float)(tempPosZ * deltaTime / time);

				//Increases Shake frequency
				ShakeFrequency -= 0.005f;
				// The interval has a floor of 0.005 s.
				if(ShakeFrequency < 0.005f)
				{
					ShakeFrequency = 0.005f;
				}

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
			
			// Ends StartShake's loop, which then runs ReturnOriginalCoroutine.
			isShakeActive = false;
		}
		else 
			if ( change == Change.Increase )
			{
				while (curTime < ControlAmountTime)
				{
					deltaTime = Time.deltaTime;
					curTime += deltaTime;
					
					stepRotX = (float)(tempRotationX * deltaTime / time);
					stepRotY = (float)(tempRotationY * deltaTime / time);
					stepRotZ = (float)(tempRotationZ * deltaTime / time);
					
					stepPosX = (float)(tempPosX * deltaTime / time);
					stepPosY = (float)(tempPosY * deltaTime / time);
					stepPosZ = (float)(tempPosZ * deltaTime / time);

					// Shrinks the interval by a smaller 0.0005 per frame, with a 0.03 s floor.
					ShakeFrequency -= 0.0005f;
					if(ShakeFrequency < 0.03f)
					{
						ShakeFrequency = 0.03f;
					}
					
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
				// Stable only waits out the time and never clears isShakeActive, so the shake
				// started above keeps running.
				while (curTime < ControlAmountTime)
				{
					curTime += Time.deltaTime;
					
					yield return new WaitForEndOfFrame();
				}
			}
			
	}

	public void StartControlAmount(float time, Change change)
	{
		// Ends any ramp, shake or return running on this component before the new ramp starts.
		// Coroutines started on starScript are not affected.
		StopAllCoroutines();
		
		StartCoroutine(ControlAmount(time, change));
	}
}
