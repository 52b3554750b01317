/*
 * Runs the winged mountain boss as a loop of turns built from coroutines. PhaseOne walks in, moves
 * to a screen bound and starts NextFlightLoop. Each flight reverses the boss, then flips a coin
 * between throwing eggs and diving at crystals, capped by how many crystals the stage manager
 * reports. Turns are paced by WalkToBounds and the shared _divesFinished counter.
 * HitByCharacterProgress pauses a running dive task, lowers _tempHealth, and either dies or
 * resumes. GameOver and Revive stop all coroutines and reset the shared flags before starting
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WingedBossScript : BossScript
{
	private enum Decision
	{
		Egg,
		Dive
	}

	public Transform egg1Parent;

	public Transform egg2Parent;

	public Transform egg3Parent;

	public Transform[] eggParents;

	public float egg1Delay;

	public float egg2Delay;

	public float egg3Delay;

	public float minSpeed;

	public float maxSpeed;

	private Vector3 _leftBoundPos;

	private Vector3 _rightBoundPos;

	private Vector3 _boundTargetPos;

	private string _eggDefaultWalkString = "boss_eggfly,";

	private string _eggFlyAnimationString;

	private string _fallDownAnimation;

	private string _attack1AnimationString;

	private string _attack2AnimationString;

	private string _attackMainAnimationString;

	private string _beforeAttackAnimationString;

	private Transform _bodyCarrier;

	private float _initY;

	private float defaultSpeed;

	private List<int> _eggSpriteIdList;

	private WingedBossStageManager _wingedBossStageManager;

	public int TotalDivesInTurn = 2;

	public int TotalEggsInTurn = 3;

	/// <summary>
	/// Sized to three in Awake.
	/// </summary>
	private Decision[] _decisionOrder;

	public Collider bossCollider;

	private bool _isDiving;

	private int _divesFinished;

	private bool _canStartAttack = true;

	/// <summary>
	/// Holds the dive tasks of the current flight, so a hit can pause or stop the one that is
	/// running. StartNextFlight clears it.
	/// </summary>
	private List<Task> _diveOnTimeTasks;

	private Task _taskToBeStopped;

	/// <summary>
	/// Guard that lets only one WalkToBounds move the boss at a time. Any other caller just waits
	/// for it.
	/// </summary>
	private bool _isWalkingToBounds;

	private bool _isFirstWalkingFinished;

	public override void Awake()
	{
		base.Awake();
		bossType = MapEnum.Mountain;
		enemyName = EnemyNameEnum._mon_wboss;
		// The child transforms are looked up by name, so these strings must match the prefab
		// hierarchy.
		_bodyCarrier = bossPrefab.transform.FindChild("mon_wboss_body_carrier");
		bossCollider = _bodyCarrier.FindChild("mon_wboss_head_carrier").collider;
		egg1Parent = _bodyCarrier.FindChild("egg1Parent");
		egg2Parent = _bodyCarrier.FindChild("egg2Parent");
		egg3Parent = _bodyCarrier.FindChild("egg3Parent");
		eggParents = new Transform[3] { egg1Parent, egg2Parent, egg3Parent };
		_bodyMeshRenderer = _bodyCarrier.GetChild(0).GetComponent<MeshRenderer>();
		// The starting height is kept so that SetSpawnPos always puts the boss back at this y.
		_initY = base.transform.position.y;
		// speed is copied before any difficulty change. Activate and each flight restore speed
		// from defaultSpeed.
		defaultSpeed = speed;
		InitEnterableSpriteIDList();
		_decisionOrder = new Decision[3];
		_diveOnTimeTasks = new List<Task>();
	}

	private void Start()
	{
		_wingedBossStageManager = (WingedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Mountain);
	}

	/// <summary>
	/// The boss faces opposite to the character. A character facing Left gives a boss facing Right
	/// with the mirror clips, and the hit object's local x is negated.
	/// </summary>
	protected override void SetDirection()
	{
		DirectionEnum curDirection = Accessor.CharacterGenericScript.CurDirection;
		if (curDirection == DirectionEnum.Left)
		{
			direction = DirectionEnum.Right;
			_walkAnimationString = "boss_eggfly1_mirror";
			_eggFlyAnimationString = "boss_eggfly,_mirror";
			idleAnimationString = "boss_walk_mirror";
			_fallDownAnimation = "boss_idle_mirror";
			_attack1AnimationString = "boss_attack1_mirror";
			_attack2AnimationString = "boss_attack2_mirror";
			_attackMainAnimationString = "boss_attackmain_mirror";
			postAttackAnimationString = "boss_postattack_mirror";
			BossHitObject.transform.localPosition = new Vector3(0f - bossHitObjectPos.x, bossHitObjectPos.y, bossHitObjectPos.z);
		}
		else
		{
			direction = DirectionEnum.Left;
			_walkAnimationString = "boss_eggfly1";
			_eggFlyAnimationString = "boss_eggfly,";
			idleAnimationString = "boss_walk";
			_fallDownAnimation = "boss_idle";
			_attack1AnimationString = "boss_attack1";
			_attack2AnimationString = "boss_attack2";
			_attackMainAnimationString = "boss_attackmain";
			postAttackAnimationString = "boss_postattack";
			BossHitObject.transform.localPosition = new Vector3(bossHitObjectPos.x, bossHitObjectPos.y, bossHitObjectPos.z);
		}
		bossPrefab.animation.enabled = true;
	}

	protected override void SetSpawnPos()
	{
		base.SetSpawnPos();
		// Keeps the base spawn x and z but uses the height captured in Awake.
		_spawnPos.y = _initY;
		base.transform.position = _spawnPos;
	}

	public override void Activate()
	{
		base.Activate();
		speed = defaultSpeed;
		SetInitialsToDefault();
	}

	public override IEnumerator Walk()
	{
		_canWalk = true;
		// Direction Left moves toward +x and any other direction toward -x. The same mapping is
		// used in WalkToBounds.
		Vector3 moveDirection = ((direction != DirectionEnum.Left) ? new Vector3(-1f, 0f, 0f) : new Vector3(1f, 0f, 0f));
		StartCoroutine(WaitForReachTarget());
		SetAnimation(WrapMode.Loop, _walkAnimationString, 0.7f);
		while (_canWalk)
		{
			Vector3 newPos = base.transform.position;
			newPos += moveDirection * speed * Time.fixedDeltaTime;
			base.transform.position = newPos;
			yield return new WaitForFixedUpdate();
		}
		// Only set after _canWalk is cleared elsewhere and the loop has finished.
		_isFirstWalkingFinished = true;
	}

	protected override void InitEnterableSpriteIDList()
	{
		_eggSpriteIdList = new List<int>();
		// The loop runs only for i = 1, so the list holds just the sprite id of "egg1".
		for (int i = 1; i < 2; i++)
		{
			_eggSpriteIdList.Add(Accessor.EnterableManagerScript.spriteCollection.GetSpriteIdByName("egg" + i));
		}
	}

	protected override int GetEnterableSpriteID()
	{
		return _eggSpriteIdList[Utilities.NextInt(0, _eggSpriteIdList.Count)];
	}

	public override IEnumerator HitByCharacterProgress()
	{
		_taskToBeStopped = null;
		// Only _tempHealth drops here. health is left unchanged.
		_tempHealth--;
		_canStartAttack = false;
		if (_isDiving)
		{
			foreach (Task diveTask in _diveOnTimeTasks.ToList())
			{
				if (diveTask.Running)
				{
					// Two dives can run at once; only one is kept, so the other is ended rather
					// than left paused for good, which would hold the turn forever.
					if (_taskToBeStopped != null)
					{
						_taskToBeStopped.Stop();
					}
					_taskToBeStopped = diveTask;
					diveTask.Pause();
					_diveOnTimeTasks.Remove(diveTask);
				}
			}
			_isDiving = false;
		}
		StopWalkToBounds();
		StartCoroutine(ExplodeHitParticle());
		// _tempHealth reaching 0 chooses the death sound here and the Die path after hitDuration;
		// a second beam landing within hitDuration restarts this with the health already below 0.
		if (_tempHealth <= 0)
		{
			Accessor.SoundManagerScript.Play_BossDieSound(bossType);
		}
		else
		{
			Accessor.SoundManagerScript.Play_BossTakeDamageSound(bossType);
		}
		SetAnimation(WrapMode.ClampForever, idleAnimationString, 0.7f);
		foreach (tk2dSpriteAnimator spriteAnimator in _spriteAnimatorList)
		{
			spriteAnimator.Play();
		}
		yield return new WaitForSeconds(hitDuration);
		StopSpriteAnimation();
		if (_tempHealth <= 0)
		{
			StartCoroutine(Die());
			yield break;
		}
		// The wait is the clip length minus the 0.2 s crossfade, so _canStartAttack turns back on
		// near the end of the post-attack clip.
		SetAnimation(WrapMode.ClampForever, postAttackAnimationString, 0.2f);
		yield return new WaitForSeconds(bossPrefab.animation[postAttackAnimationString].length - 0.2f);
		_canStartAttack = true;
		// When a dive was paused, that task is stopped and this coroutine ends without walking or
		// starting a new flight loop.
		if (_taskToBeStopped != null)
		{
			_taskToBeStopped.Stop();
			yield break;
		}
		yield return StartCoroutine("WalkToBounds", string.Empty);
		yield return StartCoroutine(NextFlightLoop());
	}

	protected override IEnumerator PhaseOne()
	{
		DirectionEnum startDirection = direction;
		// Both bounds sit 6 units inside the camera frustum edges, so the boss turns before
		// leaving the screen.
		_leftBoundPos.x = Accessor.CalculateCameraFrustumScript.LeftBound.transform.position.x + 6f;
		_rightBoundPos.x = Accessor.CalculateCameraFrustumScript.RightBound.transform.position.x - 6f;
		// Any direction but Left is read as Right here, so the boss heads for the right bound. This
		// matches the -x movement used for Right.
		_boundTargetPos = ((direction != DirectionEnum.Left) ? _rightBoundPos : _leftBoundPos);
		yield return StartCoroutine(WaitFewSecondsForWalk());
		// After 1.5 s the entry walk is stopped by clearing _canWalk. _isWalkingToBounds is also
		// cleared so that the following WalkToBounds is the one that moves the boss.
		_canWalk = false;
		_isWalkingToBounds = false;
		yield return StartCoroutine(WalkToBounds());
		yield return StartCoroutine(NextFlightLoop());
	}

	private IEnumerator WaitFewSecondsForWalk()
	{
		yield return new WaitForSeconds(1.5f);
	}

	private IEnumerator NextFlightLoop()
	{
		// Each pass runs one whole flight. The loop reads health rather than _tempHealth and ends
		// on game over.
		while (health > 0 && Accessor.GameStateScript.CurGameState != GameStateEnum.GameOver)
		{
			// Dives are started by name elsewhere, so this name-based stop can end any still
			// running from the previous flight.
			StopCoroutine("Dive");
			_wingedBossStageManager.ResetAvailableCrystalsForBoss();
			yield return StartCoroutine(StartNextFlight());
		}
	}

	protected override Vector3 GetEnterableForce()
	{
		// Only y is set, to a random value between the min and max enterable force y. x and z stay
		// 0.
		Vector3 tempForce = new Vector3(0f, 1f, 0f);
		Vector3 randomForce = default(Vector3);
		randomForce.y = Utilities.NextFloat(minEnterableForce.y, maxEnterableForce.y);
		tempForce.y *= randomForce.y;
		return tempForce;
	}

	/// <summary>
	/// Same shake settings as the character base. isContinuous is not used.
	/// </summary>
	protected override void SetShaker(bool isContinuous = false)
	{
		Accessor.ShakerScript.isShakeActive = true;
		Accessor.ShakerScript.InitShakerVars(Vector3.zero, new Vector3(0.7f, 0.7f, 0f), 0.03f, 0f, 0.07f, 1);
		Accessor.ShakerScript.StartControlAmount(0.7f, ShakerScript.Change.Decrease);
	}

	private IEnumerator StartNextFlight()
	{
		_diveOnTimeTasks.Clear();
		// Every flight begins by turning the boss round, which also picks a new walk clip and
		// bound target.
		RevertCharacter();
		speed = defaultSpeed;
		yield return StartCoroutine(DecideToDiveOrEgg());
	}

	private IEnumerator DecideToDiveOrEgg()
	{
		int eggThrow = 0;
		int dive = 0;
		_divesFinished = 0;
		_isDiving = false;
		Decision turnDecision;
		int attacksLeft;
		// Roughly an even split between egg and dive turns. The attack count is then capped at the
		// number of active crystals. For example, an egg turn with TotalEggsInTurn 3 and 2
		// crystals throws 2 eggs, from eggParents[0] and eggParents[1].
		if (Utilities.NextInt(0, 100) < 50)
		{
			turnDecision = Decision.Egg;
			attacksLeft = TotalEggsInTurn;
		}
		else
		{
			turnDecision = Decision.Dive;
			attacksLeft = TotalDivesInTurn;
		}
		int activeCrystalsForBoss = _wingedBossStageManager.GetCrystalManagerScript().activeCrystalsForBossList.Count;
		attacksLeft = ((attacksLeft <= activeCrystalsForBoss) ? attacksLeft : activeCrystalsForBoss);
		while (attacksLeft > 0 && activeCrystalsForBoss > 0)
		{
			switch (turnDecision)
			{
			case Decision.Egg:
				// The egg coroutines are not awaited, so all throws of a turn run at the same time
				// as the walk below. eggThrow indexes the three-entry eggParents array.
				StartCoroutine(ThrowEggsOnCrystal(eggThrow));
				eggThrow++;
				break;
			case Decision.Dive:
				// Started by name so that NextFlightLoop's StopCoroutine("Dive") can reach it.
				StartCoroutine("Dive");
				dive++;
				break;
			}
			attacksLeft--;
		}
		if (activeCrystalsForBoss == 0)
		{
			// With no crystals one dive still happens, so a turn is never empty.
			StartCoroutine("Dive");
			dive++;
		}
		int checkDives = ((TotalDivesInTurn <= activeCrystalsForBoss) ? TotalDivesInTurn : activeCrystalsForBoss);
		if (turnDecision == Decision.Dive || (activeCrystalsForBoss == 0 && dive > 0))
		{
			StartCoroutine("WalkToBounds", string.Empty);
			// Each Dive adds 2 to _divesFinished. With 2 dives launched and checkDives 2, the wait
			// ends once the count reaches 3, that is after the first dive has fully finished and
			// the second has flown up. With no crystals, checkDives is 0 and the wait ends at 1.
			while (_divesFinished < checkDives + 1 || (activeCrystalsForBoss == 0 && _divesFinished < dive))
			{
				yield return null;
			}
		}
		else
		{
			// Egg turns are paced only by the walk to the bound, not by the throws.
			yield return StartCoroutine("WalkToBounds", string.Empty);
		}
	}

	protected IEnumerator ThrowEggsOnCrystal(int curParent)
	{
		Transform selectedParent = eggParents[curParent];
		yield return StartCoroutine(ActivateNonEnterables(selectedParent, FindDropPosForParent(selectedParent)));
	}

	protected IEnumerator Dive()
	{
		// The dive target is the stage manager's crystal position.
		yield return StartCoroutine(DiveOnTime(FindDropPosForParent(base.transform)));
		yield return StartCoroutine(FlyUp());
		// Counted twice, once after flying up and once after reaching the bound, which
		// DecideToDiveOrEgg's threshold relies on.
		_divesFinished++;
		yield return StartCoroutine("WalkToBounds", string.Empty);
		_divesFinished++;
	}

	protected IEnumerator FlyUp()
	{
		_isDiving = false;
		SetAnimation(WrapMode.Loop, _walkAnimationString, 0.3f);
		yield return new WaitForSeconds(0.3f);
	}

	protected IEnumerator ActivateNonEnterables(Transform eggParent, Vector3 dropPos)
	{
		_enterableInitRotation = Vector3.zero;
		_enterableThrowForce = GetEnterableForce();
		int spriteId = GetEnterableSpriteID();
		// The egg is spawned on the chosen parent first, then thrown when the boss reaches the
		// drop x.
		yield return StartCoroutine(Accessor.EnterableManagerScript.SpawnNonEnterable(eggParent, _enterableInitRotation, spriteId));
		yield return StartCoroutine(ThrowNonEnterableOnTime(dropPos));
	}

	protected IEnumerator DiveOnTime(Vector3 divePos)
	{
		float prevDistance = 0f;
		float curDistance;
		float prevDifference = (curDistance = Mathf.Abs(base.transform.position.x - divePos.x));
		bool isDistanceIncreasing = false;
		// Waits until the boss is within 0.3 of the dive x, or has passed it on its side of
		// travel.
		while (Mathf.Abs(base.transform.position.x - divePos.x) > 0.3f && ((direction == DirectionEnum.Left && base.transform.position.x < divePos.x) || (direction == DirectionEnum.Right && base.transform.position.x > divePos.x)))
		{
			// The first pass never breaks, because prevDifference starts at the full distance.
			// Later passes break when the latest change in distance exceeds the previous step's
			// change, and then no dive happens.
			if (curDistance - prevDistance > prevDifference)
			{
				isDistanceIncreasing = true;
				break;
			}
			prevDifference = Mathf.Abs(curDistance - prevDistance);
			prevDistance = curDistance;
			curDistance = Mathf.Abs(base.transform.position.x - divePos.x);
			yield return null;
		}
		float attackableTime = 0f;
		if (!isDistanceIncreasing)
		{
			// Waits up to 0.4 s for a hit recovery to re-enable attacks. If it is still locked
			// after that, the dive is skipped, but Dive still flies up and counts.
			while (!_canStartAttack && attackableTime < 0.4f)
			{
				attackableTime += Time.deltaTime;
				yield return null;
			}
			if (attackableTime <= 0.4f)
			{
				_isDiving = true;
				// Created without auto-start and recorded in _diveOnTimeTasks first, so a hit can
				// find and pause it while it runs.
				Task diveOnTime = new Task(DiveToCrystal(), autoStart: false);
				_diveOnTimeTasks.Add(diveOnTime);
				yield return StartCoroutine(diveOnTime.task.StartAndWait());
			}
		}
	}

	private IEnumerator DiveToCrystal()
	{
		// Stops the name-started walk so the boss stays still during the dive clips.
		StopWalkToBounds();
		SetAnimation(WrapMode.ClampForever, _beforeAttackAnimationString, 0.7f);
		// The pre-attack clip is cut to two thirds of its length, and the attack clip ends 0.3 s
		// early.
		yield return new WaitForSeconds(bossPrefab.animation[_beforeAttackAnimationString].length / 1.5f);
		SetAnimation(WrapMode.ClampForever, _attack2AnimationString, 0.7f);
		float animDuration = bossPrefab.animation[_attack2AnimationString].length;
		yield return new WaitForSeconds(animDuration - 0.3f);
	}

	protected void StopWalkToBounds()
	{
		// StopCoroutine by name only reaches WalkToBounds runs that were started by name.
		StopCoroutine("WalkToBounds");
		_isWalkingToBounds = false;
	}

	protected IEnumerator ThrowNonEnterableOnTime(Vector3 dropPos)
	{
		float prevDistance = 0f;
		float curDistance;
		float prevDifference = (curDistance = Mathf.Abs(base.transform.position.x - dropPos.x));
		// Polls each frame until the boss is within 0.3 of the drop x or has passed it, then
		// throws with the force stored in ActivateNonEnterables.
		while (Mathf.Abs(base.transform.position.x - dropPos.x) > 0.3f && ((direction == DirectionEnum.Left && base.transform.position.x < dropPos.x) || (direction == DirectionEnum.Right && base.transform.position.x > dropPos.x)))
		{
			yield return null;
		}
		yield return StartCoroutine(Accessor.EnterableManagerScript.ThrowNonEnterable(_enterableThrowForce));
	}

	private Vector3 FindDropPosForParent(Transform eggParent)
	{
		// Returns the stage manager's crystal position. The transform passed in does not affect
		// it.
		return _wingedBossStageManager.GetCrystalPos();
	}

	protected IEnumerator WalkToBounds(string animationString = "")
	{
		if (!_isWalkingToBounds)
		{
			_isWalkingToBounds = true;
			// Only x comes from the bound. y and z follow the boss, so the walk is purely
			// horizontal.
			_boundTargetPos.y = base.transform.position.y;
			_boundTargetPos.z = base.transform.position.z;
			string tempAnimationString = _walkAnimationString;
			WrapMode tempWrapMode = WrapMode.Loop;
			// A non-empty name replaces the walk clip. Empty strings, as passed by the name-based
			// starts, keep _walkAnimationString.
			if (animationString != string.Empty)
			{
				tempAnimationString = animationString;
				tempWrapMode = WrapMode.Loop;
			}
			SetAnimation(tempWrapMode, tempAnimationString, 0.7f);
			int prevDistanceTime = 0;
			float prevDistance = 0f;
			float curDistance;
			float prevDifference = (curDistance = Mathf.Abs(base.transform.position.x - _boundTargetPos.x));
			// Stops within 0.1 of the target or once it is overshot, moving at 3.7 times speed per
			// fixed step.
			while (Mathf.Abs(base.transform.position.x - _boundTargetPos.x) > 0.1f && ((direction == DirectionEnum.Left && base.transform.position.x < _boundTargetPos.x) || (direction == DirectionEnum.Right && base.transform.position.x > _boundTargetPos.x)))
			{
				// Read each step: a new turn may flip direction and target while this walk runs.
				Vector3 moveDirection = ((direction != DirectionEnum.Left) ? new Vector3(-1f, 0f, 0f) : new Vector3(1f, 0f, 0f));
				Vector3 newPos = base.transform.position;
				newPos += moveDirection * speed * Time.fixedDeltaTime * 3.7f;
				base.transform.position = newPos;
				yield return new WaitForFixedUpdate();
			}
			_isWalkingToBounds = false;
			yield break;
		}
		// A caller that finds a walk already running does not move the boss. It returns only when
		// that walk clears the flag.
		while (_isWalkingToBounds)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	protected void RevertCharacter()
	{
		if (direction == DirectionEnum.Left)
		{
			direction = DirectionEnum.Right;
			foreach (tk2dSprite sprite in _spriteList)
			{
				// Sprite x scale is +1 facing Right and -1 facing Left.
				sprite.scale = new Vector3(1f, 1f, 1f);
			}
		}
		else
		{
			direction = DirectionEnum.Left;
			foreach (tk2dSprite sprite in _spriteList)
			{
				sprite.scale = new Vector3(-1f, 1f, 1f);
			}
		}
		// The comma in "boss_eggfly," is replaced by this number. For example, 2 gives
		// "boss_eggfly2", and for Right "boss_eggfly2_mirror".
		int newEggs = Utilities.NextInt(1, 3);
		if (direction == DirectionEnum.Left)
		{
			_walkAnimationString = _eggDefaultWalkString.Replace(",", newEggs.ToString());
			_boundTargetPos = _leftBoundPos;
			_attack2AnimationString = "boss_attack2";
			postAttackAnimationString = "boss_postattack";
			idleAnimationString = "boss_walk";
			_beforeAttackAnimationString = "boss_beforeattack";
		}
		else
		{
			_walkAnimationString = _eggDefaultWalkString.Replace(",", newEggs.ToString());
			_walkAnimationString += "_mirror";
			_attack2AnimationString = "boss_attack2_mirror";
			postAttackAnimationString = "boss_postattack_mirror";
			idleAnimationString = "boss_walk_mirror";
			_beforeAttackAnimationString = "boss_beforeattack_mirror";
			_boundTargetPos = _rightBoundPos;
		}
	}

	public override void GameOver()
	{
		try
		{
			// Everything is stopped before the flags are reset, so no dive or walk can set them
			// again. Any exception in this sequence is swallowed.
			StopAllCoroutines();
			DeactivateGettingHit();
			SetInitialsToDefault();
			StartCoroutine(GameOverProgress());
		}
		catch (Exception)
		{
		}
	}

	private IEnumerator GameOverProgress()
	{
		// Only in the first winged phase does the boss walk to a bound, turn, and walk to a point
		// beyond the camera edge by distanceFromLumAndBoss. WaitForReachTarget then clears
		// _canWalk to end that walk.
		if (Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.WingedPhase1)
		{
			Vector3 finalTarget = base.transform.position;
			if (direction == DirectionEnum.Left)
			{
				_boundTargetPos = _leftBoundPos;
				finalTarget.x = Accessor.CalculateCameraFrustumScript.LeftBound.transform.position.x - Accessor.SmoothFollowScript.distanceFromLumAndBoss;
			}
			else
			{
				_boundTargetPos = _rightBoundPos;
				finalTarget.x = Accessor.CalculateCameraFrustumScript.RightBound.transform.position.x + Accessor.SmoothFollowScript.distanceFromLumAndBoss;
			}
			yield return StartCoroutine(WalkToBounds(_walkAnimationString));
			RevertCharacter();
			speed = defaultSpeed;
			StartCoroutine(Walk());
			yield return StartCoroutine(WaitForReachTarget(finalTarget));
		}
		SetAnimation(WrapMode.Loop, _walkAnimationString, 0.7f);
	}

	public override IEnumerator Revive()
	{
		// Health used for hits is restored from health before the flight loop restarts.
		_tempHealth = health;
		StopAllCoroutines();
		DeactivateGettingHit();
		SetInitialsToDefault();
		yield return StartCoroutine(WalkToBounds());
		yield return StartCoroutine(NextFlightLoop());
	}

	private IEnumerator WaitForReachTarget(Vector3 targetPos)
	{
		// Only x is compared, with a 0.1 tolerance.
		while (Mathf.Abs(base.transform.position.x - targetPos.x) > 0.1f)
		{
			yield return null;
		}
		_canWalk = false;
	}

	private void SetInitialsToDefault()
	{
		_isWalkingToBounds = false;
		_isFirstWalkingFinished = false;
		_isDiving = false;
		_canWalk = true;
	}

	private IEnumerator StandAgainstLum()
	{
		DirectionEnum lumDirection = Accessor.CharacterGenericScript.CurDirection;
		Vector3 finalTarget = base.transform.position;
		// When the character faces the same way as the boss's current side, one walk and turn is
		// enough. Otherwise the boss walks to one bound, turns, walks to the other, and turns
		// again before the final walk to _curTargetPos.
		if (direction == DirectionEnum.Left)
		{
			if (lumDirection == DirectionEnum.Left)
			{
				_boundTargetPos = _leftBoundPos;
				finalTarget.x = Accessor.CalculateCameraFrustumScript.LeftBound.transform.position.x - Accessor.SmoothFollowScript.distanceFromLumAndBoss;
				yield return StartCoroutine(WalkToBounds(_walkAnimationString));
				RevertCharacter();
				speed = defaultSpeed;
				_curTargetPos = finalTarget;
				StartCoroutine(Walk());
			}
			else
			{
				_boundTargetPos = _leftBoundPos;
				finalTarget.x = Accessor.CalculateCameraFrustumScript.RightBound.transform.position.x + Accessor.SmoothFollowScript.distanceFromLumAndBoss;
				yield return StartCoroutine(WalkToBounds(_walkAnimationString));
				RevertCharacter();
				speed = defaultSpeed;
				_boundTargetPos = _rightBoundPos;
				yield return StartCoroutine(WalkToBounds(_walkAnimationString));
				RevertCharacter();
				speed = defaultSpeed;
				_curTargetPos = finalTarget;
				StartCoroutine(Walk());
			}
		}
		else if (lumDirection == DirectionEnum.Right)
		{
			_boundTargetPos = _rightBoundPos;
			finalTarget.x = Accessor.CalculateCameraFrustumScript.RightBound.transform.position.x + Accessor.SmoothFollowScript.distanceFromLumAndBoss;
			yield return StartCoroutine(WalkToBounds(_walkAnimationString));
			RevertCharacter();
			speed = defaultSpeed;
			_curTargetPos = finalTarget;
			StartCoroutine(Walk());
		}
		else
		{
			_boundTargetPos = _rightBoundPos;
			finalTarget.x = Accessor.CalculateCameraFrustumScript.LeftBound.transform.position.x - Accessor.SmoothFollowScript.distanceFromLumAndBoss;
			yield return StartCoroutine(WalkToBounds(_walkAnimationString));
			RevertCharacter();
			speed = defaultSpeed;
			_boundTargetPos = _leftBoundPos;
			yield return StartCoroutine(WalkToBounds(_walkAnimationString));
			RevertCharacter();
			speed = defaultSpeed;
			_curTargetPos = finalTarget;
			StartCoroutine(Walk());
		}
	}

	public override void SetBossStageDifficulty()
	{
		// Stages are counted from zero here. For example, with minSpeed 2, maxSpeed 6,
		// bossStageToMaxDifficulty 4 and the third stage, count 2 gives a step of 1 and
		// defaultSpeed 4.
		int bossStageCount = Accessor.BossStageMainManagerScript.bossStageCount - 1;
		int bossStageToMaxDifficulty = Accessor.BossStageMainManagerScript.bossStageToMaxDifficulty;
		float stepPerStage = (maxSpeed - minSpeed) / (float)bossStageToMaxDifficulty;
		defaultSpeed = minSpeed + stepPerStage * (float)bossStageCount;
		stepPerStage = (float)(maxEnterableCount - minEnterableCount) / (float)bossStageToMaxDifficulty;
		_eggCount = (int)((float)minEnterableCount + stepPerStage * (float)bossStageCount);
		stepPerStage = (maxDelayBetweenAttacks - minDelayBetweenAttacks) / (float)bossStageToMaxDifficulty;
		// The delays shrink from their max toward their min as stages go up, while the speed and
		// egg count grow.
		_delayBetweenAttacks = maxDelayBetweenAttacks - stepPerStage * (float)bossStageCount;
		stepPerStage = (maxDelayAfterHit - minDelayAfterHit) / (float)bossStageToMaxDifficulty;
		_delayAfterHit = maxDelayAfterHit - stepPerStage * (float)bossStageCount;
		// Only the egg count and the two delays are clamped. defaultSpeed keeps rising past
		// maxSpeed on stages beyond bossStageToMaxDifficulty.
		if (_eggCount > maxEnterableCount)
		{
			_eggCount = maxEnterableCount;
		}
		if (_delayBetweenAttacks < minDelayBetweenAttacks)
		{
			_delayBetweenAttacks = minDelayBetweenAttacks;
		}
		if (_delayAfterHit < minDelayAfterHit)
		{
			_delayAfterHit = minDelayAfterHit;
		}
	}
}
