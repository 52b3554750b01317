/*
 * Drives the player character during the mountain boss fight. Here the enterables are crystals,
 * picked from the crystal manager's available list. While the intersection check runs, touching
 * the boss loses the game, but only once no crystal is active. EnterEnterable parents the
 * character to the crystal and swaps the previous parent into prevParentEnterable. GetOutOfCrystal
 * drops the character back to the stage height while keeping its x.
 */
using UnityEngine;
using System.Collections;

public class CharacterWingedBossScript : CharacterBossBaseScript {
	
	private WingedBossScript _wingedBossScript;
	private WingedBossStageManager _wingedBossStageManager;
	
	private bool _canCheckIntersection;
	
	private void Awake () {
		characterBossType = MapEnum.Mountain;
		
	}
	
	protected override void Start () {
		base.Start ();
		
		_wingedBossScript = (WingedBossScript)Accessor.BossStageMainManagerScript.GetBossScript (MapEnum.Mountain);
		_wingedBossStageManager = (WingedBossStageManager)Accessor.BossStageMainManagerScript.GetBossStageManagerBaseScript(MapEnum.Mountain);
	}
	
	/// <summary>
	/// Skips base.InitBossStage entirely. The saved position and direction are what
	/// TeleportToCenter-style moves and GetOutOfCrystal read back.
	/// </summary>
	public override void InitBossStage () {
		// Unlike the base version, this only records position and direction, and refills health.
		bossStagePos = transform.position;
		bossStageDirection = _charGeneric.CurDirection;
		_tempHealth = health;
	}
	
	 
	public override void FinishBossStage () {
		_charGeneric.LumGlow.SetActive(true);
		FinishCheckIntersection ();
	}
	
	 public override void InitNewGame () {
		isInEnterable = false;
		curParentEnterable = null;
		prevParentEnterable = null;
		
	}
	
	/// <summary>
	/// The enterable is hidden only in WingedPhase1. In other phases the character just
	/// deactivates.
	/// </summary>
	public override void GameOver (bool isLumDead, bool isReviveDeclined) {
		if (isLumDead && isReviveDeclined == false) {
			Accessor.ParticleManagerScript.Activate_Lum_Death_Explode (
				transform.position
			);
		}

		if(Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.WingedPhase1 && curParentEnterable != null) {
			curParentEnterable.GetTransform().gameObject.SetActive(false);
			curParentEnterable = null;
		}

		gameObject.SetActive (false);
		Accessor.JumpLineScript.ResetLineRenderer ();
	}
	
	
	
	 /// <summary>
	 /// Only the hit that brings _tempHealth to exactly zero ends the game. Other hits update the
	 /// circle's inner sprite.
	 /// </summary>
	 public override void HitByBoss () {
		_tempHealth -= 1;
		if (_tempHealth == 0) {
			Accessor.BossStageMainManagerScript.curBossStageManager.isCharacterDied = true;
			Accessor.StageManagerScript.GameOver (GameOverReason.Boss);
		}
		else {
			Accessor.AlchemistCircleScript.UpdateInnerCircleSprite (_tempHealth);
		}
	}
	
	protected override void CheckInput () {
		if (Input.GetKeyDown (KeyCode.A)) {
			if (_wingedBossStageManager.GetCrystalManagerScript().availableCrystalList.Count > 0) {
				Accessor.GestureComparer.GetIntoFoundCrystal (_wingedBossStageManager.GetCrystalManagerScript().availableCrystalList[0]);
			}
		}
	}
	
	/// <summary>
	/// Replaces the base behaviour without calling it. It only restores the Lum visuals and clears
	/// parenting and enterable references.
	/// </summary>
	public override void LeaveEnterable () {
		_charGeneric.lumPrefab.SetActive (true);
		_charGeneric.SetCharDirection ();
		transform.parent = null;
		prevParentEnterable = null;
		curParentEnterable = null;
		isInEnterable = false;
	}
	
	public IEnumerator InitSecondPhase () {
		yield return null;
	}
	
	
	/// <summary>
	/// Only the y coordinate is reset, to bossStagePos.y, so the character drops straight down from
	/// wherever the crystal carried it. prevParentEnterable is left as it was.
	/// </summary>
	public void GetOutOfCrystal () {
		Accessor.CharacterGenericScript.lumPrefab.SetActive (true);
		Accessor.CharacterGenericScript.SetCharDirection ();
		transform.parent = null;
		
		transform.localEulerAngles = Vector3.zero;
		
		Vector3 newPos = transform.position;
		newPos.y = bossStagePos.y;
		transform.position = newPos;
		
		isInEnterable = false;
		curParentEnterable = null;
		
		gameObject.transform.localScale = new Vector3 (1, 1, 1);
		Accessor.CharacterGenericScript.MoveLumBack (true);
	}
	
	/// <summary>
	/// Returns the enterable the character was in before this one, or null when it came from
	/// outside.
	/// </summary>
	protected override IEnterable EnterEnterable (IEnterable enterable, bool bringToFront) {
		Accessor.SoundManagerScript.Play_EggSounds ();
		
		_curEnterablePos = enterable.GetTransform ().position;
		
		Accessor.CharacterGenericScript.lumPrefab.SetActive (false);
		
		if (bringToFront) {
			
			// With bringToFront, the enterable is moved to the character's z, not the other way
			// round.
			Vector3 newPos = enterable.GetTransform ().position;
			
			newPos.z = transform.position.z;
			enterable.GetTransform ().position = newPos;
		}
		
		// Parenting happens before zeroing localPosition, so the character snaps to the
		// enterable's origin.
		transform.parent = enterable.GetTransform ();
		_charGeneric.SetJumpLine (enterable.GetInterface (), GetCurEnterable ());
		transform.localPosition = Vector3.zero;
		
		// The old parent must be copied before curParentEnterable is overwritten, or the return
		// value would be lost.
		prevParentEnterable = curParentEnterable;
		curParentEnterable = enterable;
		
		isInEnterable = true;
		
		// The character's bounds are relocated to the enterable's renderer bounds while it is
		// inside.
		Bounds parentBounds = enterable.GetBodyRenderer ().renderer.bounds;
		_charGeneric.RelocateBounds (parentBounds, enterable.GetTransform ().gameObject);
		
		return prevParentEnterable;
	}
	
	
	/// <summary>
	/// Unlike the forest version, the current facing is kept rather than reset to
	/// bossStageDirection. The character lands 5 units from the camera-follow x on that side.
	/// </summary>
	public IEnumerator TeleportToCenter () {
		Vector3 teleportPos = _charGeneric.initCharacterPos;
		Vector3 shieldBoundPos = _charGeneric.shieldBound.localPosition;
		shieldBoundPos.x = Mathf.Abs (shieldBoundPos.x);
		
		if (_charGeneric._currDirection == DirectionEnum.Left) {
			teleportPos.x = Accessor.SmoothFollowScript.transform.position.x - 5;
		} else {
			teleportPos.x = Accessor.SmoothFollowScript.transform.position.x + 5;
			shieldBoundPos.x = shieldBoundPos.x * -1;
		}
		
		_charGeneric.shieldBound.localPosition = shieldBoundPos;
		
		LeaveEnterable ();
		
		transform.localEulerAngles = Vector3.zero; 
		
		_charGeneric.SetJumpLine (teleportPos);
		
		transform.position = teleportPos;
		
		Vector3 particlePos = _charGeneric.lumPrefab.transform.position;
		particlePos.z += 0.5f;
		StartCoroutine (Accessor.ParticleManagerScript.Activate_LumGroundHit_Explode (particlePos));
		
		SetShaker ();
		
		yield return new WaitForSeconds (0.2f);
	}
	
	public void StartCheckIntersection () {
		StartCoroutine (CheckIntersectionWithBoss ());
	}
	
	public void FinishCheckIntersection () {
		_canCheckIntersection = false;
	}
	
	/// <summary>
	/// A loss needs both conditions in the same frame: no crystal is active, and the Lum body
	/// bounds overlap the boss collider bounds.
	/// </summary>
	public IEnumerator CheckIntersectionWithBoss () {
		_canCheckIntersection = true;
		
		while (_canCheckIntersection) {
			
			if (_wingedBossStageManager.GetCrystalManagerScript ().activeCrystalList.Count == 0 &&
			    Utilities.BoundsIntersect (_charGeneric.lumBodyRenderer.bounds, _wingedBossScript.bossCollider.bounds)) {
				Accessor.StageManagerScript.GameOver (GameOverReason.Boss);
				FinishCheckIntersection ();
			}
			yield return null;
		}
	}
	
		
}
