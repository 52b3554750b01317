/*
 * Shakes this object's local position around a rest point and then eases it back. SetShaker passes
 * the inspector amounts to InitShakerVars, which builds a min/max box around the current local
 * position. StartControlAmount then stops every coroutine on this component and runs
 * ControlAmount. ControlAmount rewrites the shared amount fields every frame, and StartShake reads
 * them to pick new random targets, so the shake fades or grows as they change. When ControlAmount
 * clears isShakeActive, StartShake leaves its loop and ReturnOriginalCoroutine damps the object
 * back to the position recorded at the start of the shake.
 */
using UnityEngine;
using System.Collections;

public class CameraShakeScript : MonoBehaviour {
   /// <summary>
   /// Every instance's Awake assigns a new generator to this shared static field, so all instances
   /// use whichever generator was assigned last.
   /// </summary>
   static System.Random R; // Create a class level instance of .NET's random number generator
        public float shakeStartDelay;
        public double RotateAmountX;
        public double RotateAmountY;
        public double RotateAmountZ;
        public double PositionAmountX;
        public double PositionAmountY;
        public double PositionAmountZ;
        private int _nextSign = 0;
        private double _nextNumber = 0;
        public float TotalShakeTime;
        public float ShakeFrequency;
        private Vector3 targetPosition;
        private Vector3 targetRotation;
        public float SmoothRotateTime;
        public float SmoothPosTime;
        /// <summary>
        /// StartShake keeps shaking while this is true. SetShaker sets it, and ControlAmount clears
        /// it at the end of an Increase or Decrease run.
        /// </summary>
        public bool isShakeActive = false;
        public bool isCoroutineStarted = false;
        private float minX;
        private float maxX;
        public Transform trans;

        public float ControlAmountTime;

        public enum Change
        {
            Increase = 0,
            Decrease,
            Stable
        }
        public int Priority;


        bool isCorrected;

        private void Awake()
        {
            R = new System.Random();
        }

        /// <summary>
        /// Entry point for a shake. InitShakerVars gets the current inspector amounts back with
        /// priority 1, so in effect it only rebuilds the clamp box and Priority. The shake is then
        /// run down to zero over TotalShakeTime.
        /// </summary>
        public void SetShaker()
        {
            isShakeActive = true;
            InitShakerVars(new Vector3((float)RotateAmountX, (float)RotateAmountY, (float)RotateAmountZ),
                           new Vector3((float)PositionAmountX, (float)PositionAmountY, (float)PositionAmountZ),
                           ShakeFrequency, SmoothRotateTime, SmoothPosTime, 1);
            StartControlAmount(TotalShakeTime, Change.Decrease);
        }

        /// <summary>
        /// Writes the amounts back into the double fields and centres the clamp box on the local
        /// position at the time of the call. Calling it mid-shake therefore centres the box on a
        /// position that has already moved.
        /// </summary>
        public void InitShakerVars(Vector3 rot, Vector3 pos, float shakeFreq, float smoothRotTime, float smoothPosTime, int priority)
        {
            this.RotateAmountX = rot.x;
            this.RotateAmountY = rot.y;
            this.RotateAmountZ = rot.z;

            this.PositionAmountX = pos.x;
            this.PositionAmountY = pos.y;
            this.PositionAmountZ = pos.z;

            ShakeFrequency = shakeFreq;
            SmoothRotateTime = smoothRotTime;
            SmoothPosTime = smoothPosTime;

            Priority = priority;
            
            // Example: at local x = 2 with PositionAmountX 0.5, later targets are kept between 1.5
            // and 2.5 on x.
            _maxVector.x = this.transform.localPosition.x + (float)PositionAmountX;
            _maxVector.y = this.transform.localPosition.y + (float)PositionAmountY;
            _maxVector.z = this.transform.localPosition.z + (float)PositionAmountZ;

            _minVector.x = this.transform.localPosition.x - (float)PositionAmountX;
            _minVector.y = this.transform.localPosition.y - (float)PositionAmountY;
            _minVector.z = this.transform.localPosition.z - (float)PositionAmountZ;
        }

        /// <summary>
        /// Rest position, captured by the first StartShake after a reset. ReturnOriginalCoroutine
        /// returns to it and clears _hasRestPos, so the next shake captures it again.
        /// </summary>
        Vector3 _initPos;
        bool _hasRestPos;
        Vector3 _minVector;
        Vector3 _maxVector;

        public tk2dSlicedSprite[] Slices;

        public IEnumerator StartShake()
        {
            // Starting delta at ShakeFrequency makes the first frame pick a target at once instead
            // of after one period.
            float delta = ShakeFrequency;
            // SmoothDamp velocity state, local to this run, so each new shake starts from rest.
            Vector3 posVelocity = new Vector3();
            
            if (!_hasRestPos)
            {
                this._initPos = this.transform.localPosition;
                _hasRestPos = true;
            }
            while (isShakeActive)
            {
               
                delta += Time.deltaTime;
                

                // A new target is picked each time ShakeFrequency seconds have built up. Between
                // picks, SmoothDamp keeps steering toward the last target over SmoothPosTime.
                if (delta >=  ShakeFrequency)
                {
                    
                    this._nextSign = ++this._nextSign % 2; // Next time it will be the opposite number
                    // Uniform value in [-amount, amount): NextDouble in [0,1) times the full width
                    // 2·amount, minus amount. For example, 0.75 with amount 0.4 gives 0.6 − 0.4 =
                    // 0.2.
                    float nextXPosition = (float)(R.NextDouble() * (PositionAmountX - -PositionAmountX) - PositionAmountX);
                    float nextYPosition = (float)(R.NextDouble() * (PositionAmountY - -PositionAmountY) - PositionAmountY);
                    float nextZPosition = (float)(R.NextDouble() * (PositionAmountZ - -PositionAmountZ) - PositionAmountZ);
                    targetPosition = new Vector3(nextXPosition, nextYPosition, nextZPosition);
                    // The offset is added to the current, already moved position, not to the rest
                    // point. The clamps below keep repeated offsets from drifting outside the box.
                    targetPosition += transform.localPosition;

                    if (targetPosition.x > _maxVector.x)
                    {
                        targetPosition.x = _maxVector.x;
                    }
                    if (targetPosition.x < _minVector.x)
                    {
                        targetPosition.x = _minVector.x;
                    }
                    if (targetPosition.y > _maxVector.y)
                    {
                        targetPosition.y = _maxVector.y;
                    }
                    if (targetPosition.y < _minVector.y)
                    {
                        targetPosition.y = _minVector.y;
                    }
                    if (targetPosition.z > _maxVector.z)
                    {
                        targetPosition.z = _maxVector.z;
                    }
                    if (targetPosition.z < _minVector.z)
                    {
                        targetPosition.z = _minVector.z;
                    }
                    
                    // Keeps the overshoot. With frequency 0.05 and delta 0.07, 0.02 is left, so
                    // picks stay on a 0.05 s rhythm even with uneven frames.
                    delta %= ShakeFrequency;
                }

                this.transform.localPosition = Vector3.SmoothDamp(this.transform.localPosition, this.targetPosition, ref posVelocity, SmoothPosTime);

                yield return new WaitForEndOfFrame();
            }
            // Once isShakeActive is false, this coroutine finishes only after the object has
            // settled back at its rest position.
            yield return StartCoroutine(ReturnOriginalCoroutine());
        }
        /// <summary>
        /// Damps toward _initPos until the two compare equal. Unity's Vector3 == allows a tiny
        /// tolerance, so the loop ends when very close, and the assignment after it snaps exactly.
        /// </summary>
        public IEnumerator ReturnOriginalCoroutine()
        {
            Vector3 posVelocity = new Vector3();
            bool shouldCont = true;
            while (shouldCont)
            {
                transform.localPosition = Vector3.SmoothDamp(transform.localPosition, _initPos, ref posVelocity, SmoothPosTime);

                if (transform.localPosition == _initPos)
                {
                    shouldCont = false;
                }
                yield return null;
            }
            this.transform.localPosition = _initPos;
            // Clearing this lets the next StartShake record a fresh rest position.
            _hasRestPos = false;
        }

        /// <summary>
        /// Changes the shake amounts linearly over time seconds; Increase goes from zero up to the
        /// current values, Decrease from the current values down to zero and then back to them,
        /// Stable leaves them alone.
        /// </summary>
        public IEnumerator ControlAmount(float time, Change change)
        {
            // Kept in a public field, and each loop below reads it again every frame as its time
            // limit.
            ControlAmountTime = time;
            // Increase starts the live amounts at zero. Decrease and Stable start at the
            // configured values.
            double curRotationX = (change == Change.Increase) ? 0 : RotateAmountX;
            double curRotationY = (change == Change.Increase) ? 0 : RotateAmountY;
            double curRotationZ = (change == Change.Increase) ? 0 : RotateAmountZ;
            double curPosX = (change == Change.Increase) ? 0 : PositionAmountX;
            double curPosY = (change == Change.Increase) ? 0 : PositionAmountY;
            double curPosZ = (change == Change.Increase) ? 0 : PositionAmountZ;
            float deltaTime = 0.0f;
            float curTime = 0.0f;
            float stepRotX = (float)(RotateAmountX * deltaTime / time);
            float stepRotY = (float)(RotateAmountY * deltaTime / time);
            float stepRotZ = (float)(RotateAmountZ * deltaTime / time);
            float stepPosX = (float)(PositionAmountX * deltaTime / time);
            float stepPosY = (float)(PositionAmountY * deltaTime / time);
            float stepPosZ = (float)(PositionAmountZ * deltaTime / time);


            // Snapshot of the configured amounts. Each frame's step is this value × deltaTime /
            // time, so the total change over time seconds equals the snapshot. For example, 0.4
            // over 2 s at 0.02 s frames moves 0.004 per frame.
            double rotateAmountX = RotateAmountX;
            double rotateAmountY = RotateAmountY;
            double rotateAmountZ = RotateAmountZ;
            double positionAmountX = PositionAmountX;
            double positionAmountY = PositionAmountY;
            double positionAmountZ = PositionAmountZ;
            float shakeFrequency = ShakeFrequency;

            RotateAmountX = curRotationX;
            RotateAmountY = curRotationY;
            RotateAmountZ = curRotationZ;
            PositionAmountX = curPosX;
            PositionAmountY = curPosY;
            PositionAmountZ = curPosZ;

            // The shake starts only after the live amounts are set, so its first pick already uses
            // them. Nothing here stops it; it ends when isShakeActive turns false.
            StartCoroutine(StartShake());

            if (change == Change.Decrease)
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

                    // Frequency shortens by 0.005 each frame, with a floor of 0.005 s, so targets
                    // change more often as the shake dies. At 60 fps, a 0.05 s start reaches the
                    // floor after 9 frames.
                    ShakeFrequency -= 0.005f;
                    if (ShakeFrequency < 0.005f)
                    {
                        ShakeFrequency = 0.005f;
                    }
                    // The loop stops on elapsed time, so the last frame can push the amounts
                    // slightly past zero. The restore after the loop replaces them either way.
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
                // The starting amounts come back, so the next SetShaker shakes as hard as this one.
                RotateAmountX = rotateAmountX;
                RotateAmountY = rotateAmountY;
                RotateAmountZ = rotateAmountZ;
                PositionAmountX = positionAmountX;
                PositionAmountY = positionAmountY;
                PositionAmountZ = positionAmountZ;
                ShakeFrequency = shakeFrequency;
                // Clearing the flag ends StartShake's loop, which then damps the object back to
                // rest.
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

                    // During a rise, the frequency shortens only 0.0005 per frame, with a higher
                    // floor of 0.03 s.
                    ShakeFrequency -= 0.0005f;
                    if (ShakeFrequency < 0.03f)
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
                // Increase also ends the shake once the amounts reach their configured values. The
                // live amounts are left at their last values, not the snapshot.
                isShakeActive = false;
            }
            else
            {
                // Stable only waits out the time. It changes no amounts and leaves isShakeActive
                // set, so StartShake keeps running afterwards.
                while (curTime < ControlAmountTime)
                {
                    curTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
            }
        }


        /// <summary>
        /// StopAllCoroutines ends any running shake, ramp or return on this component first. If a
        /// ControlAmount is stopped mid-ramp, its partly changed amounts stay in the fields.
        /// </summary>
        public void StartControlAmount(float time, Change change)
        {
            StopAllCoroutines();
            StartCoroutine(ControlAmount(time, change));
        }
}
