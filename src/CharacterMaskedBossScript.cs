/*
 * Drives the player character during the cave boss fight. The boss phases alternate between hiding
 * in enterables and, in MaskedPhase2, in falling rock pieces. While the intersection check runs,
 * the character loses as soon as the boss has finished running at Lum and the character is outside
 * every enterable. JumpOtherSide mirrors the character across the camera-follow x and records
 * _prevPos and _prevDirection. JumpPreviousPos later restores those values after a rock piece is
 * left. bossStagePos is rewritten on each of these jumps, so repeated mirroring alternates between
 * the two sides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterMaskedBossScript : CharacterBossBaseScript {
	
	private MaskedBossScript _maskedBossScript;
	private MaskedBossStageManager _maskedBossStageManager;
	
	private bool _canCheckIntersection;
	
	/// <summary>
	/// Landing position and facing saved by JumpOtherSide and reused by JumpPreviousPos.
	/// </summary>
	private Vector3 _prevPos;
	private DirectionEnum _prevDirection;
	/// <summary>
	/// Counts enterables entered during MaskedPhase2. It is reset on LeaveEnterable and
	/// InitBossStage.
	/// </summary>
	public int enteredRockPieceCount;
	
	public bool isInFallingRockPiece;
	
	private void Awake () {
		characterBossType = MapEnum.Cave;
	}
	
	protected override void Start () {
		base.Start ();
		
		// The casts assume the Cave entries registered with the boss-stage main manager are of
		// these concrete types.
		_maskedBossScript = (MaskedBossScript)Accessor.BossStageMainManagerScript.GetBossScript(MapEnum.Cave);
		_maskedBossStageManager = (MaskedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Cave);
	}
	
	
	/// <summary>
	/// The two checks are independent, so one press can try both an enterable and a falling rock
	/// piece.
	/// </summary>
	protected override void CheckInput () {
		if (Input.GetKeyDown (KeyCode.A)) {
			if (Accessor.EnterableManagerScript.availableEnterablesToEnter.Count > 0) {
				Accessor.GestureComparer.GetIntoFoundEgg (Accessor.EnterableManagerScript.availableEnterablesToEnter [0]);
			}
			
			if (_maskedBossStageManager.GetFallingRockScript().availablePiecesToEnter.Count > 0) {
				Accessor.GestureComparer.GetIntoFoundRockPiece(_maskedBossStageManager.GetFallingRockScript().availablePiecesToEnter[0]);
			}
		}
	}
	
	 
	 public override void InitNewGame () {
		isInEnterable = false;
		curParentEnterable = null;
		prevParentEnterable = null;
		
	}
	
	/// <summary>
	/// The flags are cleared before base.InitBossStage runs; health and the entered count are reset
	/// after it.
	/// </summary>
	public override void InitBossStage () {
		isInEnterable = false;
		isInFallingRockPiece = false;
		base.InitBossStage ();
		_tempHealth = health;
		InitEnteredCount();
	}
	
	public void PreFinishBossStage () {
		FinishCheckIntersection ();
	}
	
	/// <summary>
	/// A falling rock piece takes priority over a regular enterable when choosing how to jump out.
	/// The glow is restored and the intersection check stopped in either case.
	/// </summary>
	public override void FinishBossStage () {
		if (isInFallingRockPiece == true) {
			StartCoroutine(JumpPreviousPos());
		}
		else if (isInEnterable == true) {
			StartCoroutine (JumpOtherSide ());
		}
		_charGeneric.LumGlow.SetActive(true);
		FinishCheckIntersection ();
	}
	
	public override void GameOver (bool isLumDead, bool isReviveDeclined) {
		if (isLumDead && isReviveDeclined == false) {
			Accessor.ParticleManagerScript.Activate_Lum_Death_Explode (
				transform.position
			);
		}

		if (curParentEnterable != null) {
			curParentEnterable.GetTransform().gameObject.SetActive(false);
			curParentEnterable = null;
			isInEnterable = false;
		}
		
		gameObject.SetActive (false);
		Accessor.JumpLineScript.ResetLineRenderer ();
	}
	
	public void WaitForEnteringAllJumpingRocks () {
		StartCoroutine (WaitForEnteringAllJumpingRocksProgress ());
	}
	
	/// <summary>
	/// Polls once per frame until no enterable is left available to enter, then waits 0.1 s before
	/// telling the stage manager the jumping rocks are over.
	/// </summary>
	private IEnumerator WaitForEnteringAllJumpingRocksProgress () {
		while (Accessor.EnterableManagerScript.availableEnterablesToEnter.Count > 0) {
			yield return null;
		}
		yield return new WaitForSeconds (0.1f);
		_maskedBossStageManager.JumpingRocksEnded ();
	}
	
	public void InitEnteredCount () {
		enteredRockPieceCount = 0;
	}
	
	public override void HitByBoss () {
		_tempHealth -= 1;
		if (_tempHealth == 0) {
			Accessor.BossStageMainManagerScript.curBossStageManager.isCharacterDied = true;
			Accessor.StageManagerScript.GameOver (GameOverReason.Boss);
		}
	}
	
	public void StartCheckIntersection () {
		StartCoroutine (CheckIntersectionWithBoss ());
	}
	
	public void FinishCheckIntersection () {
		_canCheckIntersection = false;
	}
	
	/// <summary>
	/// The check ends either when FinishCheckIntersection is called elsewhere or right after it
	/// triggers a game over. This keeps GameOver from being raised on later frames.
	/// </summary>
	public IEnumerator CheckIntersectionWithBoss () {
		_canCheckIntersection = true;
		
		while (_canCheckIntersection) {
			
			if(isInEnterable == false && _maskedBossScript.runToLumFinished == true) {
				Accessor.StageManagerScript.GameOver(GameOverReason.Boss);
				FinishCheckIntersection ();
			}
			yield return null;
		}
	}
	
	
	 /// <summary>
	 /// The intersection check is stopped first so the jump itself cannot trigger a loss.
	 /// </summary>
	 public IEnumerator JumpOtherSide () {
		FinishCheckIntersection ();
		
		// distanceX is the camera-follow x minus the stored stage x, so the new x = camera +
		// distanceX mirrors the old position across the camera. For example, stage x 10 and camera
		// 15 give a distance of 5 and land at x 20.
		float distanceX = -bossStagePos.x + Accessor.SmoothFollowScript.transform.position.x;
		
		Vector3 teleportPos = _charGeneric.initCharacterPos;
		Vector3 shieldBoundPos = _charGeneric.shieldBound.localPosition;
		shieldBoundPos.x = Mathf.Abs (shieldBoundPos.x);
		
		
		// Facing is flipped to the opposite side, and that new facing is stored as _prevDirection.
		if (_charGeneric._currDirection == DirectionEnum.Left) {
			_prevDirection = DirectionEnum.Right;
			_charGeneric.SetCharDirection (DirectionEnum.Right);
			teleportPos.x = Accessor.SmoothFollowScript.transform.position.x + distanceX;
			
			
		} else {
			_prevDirection = DirectionEnum.Left;
			_charGeneric.SetCharDirection (DirectionEnum.Left);
			teleportPos.x = Accessor.SmoothFollowScript.transform.position.x + distanceX;
			
			shieldBoundPos.x = shieldBoundPos.x * -1;
		}

		_charGeneric.shieldBound.localPosition = shieldBoundPos;
		
		LeaveEnterable ();
		transform.localEulerAngles = Vector3.zero;
		
		_charGeneric.SetJumpLine (teleportPos);
		
		
		transform.position = teleportPos;
		
		_prevPos = transform.position;
		
		// Updating bossStagePos makes the next mirror, or GetRevivePosition, measure from this
		// landing spot.
		bossStagePos = transform.position;
		
		_charGeneric.SetCharDirection ();
		
		Vector3 particlePos = _charGeneric.lumPrefab.transform.position;
		particlePos.z += 0.5f;
		StartCoroutine (Accessor.ParticleManagerScript.Activate_LumGroundHit_Explode (particlePos));
		
		SetShaker ();
		
		yield return new WaitForSeconds (0.2f);
	}
	
	
	public IEnumerator JumpPreviousPos () {
		LeaveFallingRock ();
		
		
		
		transform.localEulerAngles = Vector3.zero;
		
		_charGeneric.SetJumpLine (_prevPos);
		
		transform.position = _prevPos;
		
		_prevPos = transform.position;
		
		bossStagePos = transform.position;
		
		_charGeneric.SetCharDirection (_prevDirection);
		
		Vector3 particlePos = _charGeneric.lumPrefab.transform.position;
		particlePos.z += 0.5f;
		StartCoroutine(Accessor.ParticleManagerScript.Activate_LumGroundHit_Explode(particlePos));
		
		SetShaker ();
		
		yield return new WaitForSeconds (0.2f);
	}
	
	/// <summary>
	/// During MaskedPhase2, each entry is counted and records whether the target is a falling rock
	/// piece. The entry path then depends on whether the character is already inside something.
	/// </summary>
	public override IEnterable CheckAndEnterEnterable (IEnterable enterable, bool bringToFront) {
		if (Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.MaskedPhase2) {
			isInFallingRockPiece = enterable is FallingRockPiece;
			enteredRockPieceCount++;
		}
		
		if (isInEnterable == false) {
			return EnterEnterableFromOutside (enterable, bringToFront);
		} else {
			return EnterEnterableromAnother (enterable, bringToFront);
		}
	}
	
	public override void LeaveEnterable () {
		base.LeaveEnterable ();
		enteredRockPieceCount = 0;
	}
	
	/// <summary>
	/// StopAllCoroutines ends the coroutines started on this component, including a running
	/// intersection check. The rock piece is reported as left only when the character had a parent
	/// enterable.
	/// </summary>
	public void LeaveFallingRock () {
		MaskedBossStageManager maskedBossStageManager = (MaskedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Cave);
		
		isInFallingRockPiece = false;
		this.StopAllCoroutines ();
		_charGeneric.lumPrefab.SetActive (true);
		_charGeneric.SetCharDirection ();
		transform.parent = null;
		if (curParentEnterable != null) {
			curParentEnterable.ExplodeParticle ();
			maskedBossStageManager.GetFallingRockScript().CharacterLeftRockPiece((FallingRockPiece)curParentEnterable);
		}
		prevParentEnterable = null;
		curParentEnterable = null;
		isInEnterable = false;
		gameObject.transform.localScale = new Vector3 (1, 1, 1);
	}
	
	/// <summary>
	/// In MaskedPhase1 the revive x is mirrored across the camera-follow x. Otherwise it comes back
	/// to bossStagePos.x. For example, stage x 10 and camera 15 give 20 in phase 1 and 10
	/// otherwise.
	/// </summary>
	public Vector3 GetRevivePosition (BossStagePhaseEnum bossPhase) {
		float distanceX = -bossStagePos.x + Accessor.SmoothFollowScript.transform.position.x;
		
		Vector3 revivePos = _charGeneric.initCharacterPos;
		if (bossPhase == BossStagePhaseEnum.MaskedPhase1) {
			revivePos.x = Accessor.SmoothFollowScript.transform.position.x + distanceX;
		} else {
			revivePos.x = Accessor.SmoothFollowScript.transform.position.x - distanceX;
		}
		
		return revivePos;
	}
}
