/*
 * Drives the player character during the forest boss fight. The character can hop into enterables
 * or submit drawn gestures, and each boss hit costs one point of temporary health, shown on the
 * alchemist circle. InitSecondPhase runs the phase change in a fixed order: refill health,
 * teleport beside the camera, start the circle, then ease the character up to y = 0. GameOver
 * hides the enterable the character occupies only during CrawlerPhase1.
 */
using UnityEngine;
using System.Collections;

public class CharacterCrawlerBossScript : CharacterBossBaseScript {
	
	public float riseUpDuration;
	
	private void Awake () {
		characterBossType = MapEnum.Forest;
	
	}
	
	 public override void InitNewGame () {
		isInEnterable = false;
		curParentEnterable = null;
		prevParentEnterable = null;
		
	}
	
	 /// <summary>
	 /// The death explosion plays only when Lum died and a revive was not declined.
	 /// </summary>
	 public override void GameOver (bool isLumDead, bool isReviveDeclined) {
		if (isLumDead && isReviveDeclined == false) {
			Accessor.ParticleManagerScript.Activate_Lum_Death_Explode (
				transform.position
			);
		}

		if(Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.CrawlerPhase1 && curParentEnterable != null) {
			curParentEnterable.GetTransform().gameObject.SetActive(false);
			curParentEnterable = null;
		}

		gameObject.SetActive (false);
		Accessor.JumpLineScript.ResetLineRenderer ();
	}
	
	
	
	 /// <summary>
	 /// Game over fires on the hit that brings _tempHealth to exactly zero. Any other hit redraws
	 /// the circle's inner sprite for the remaining count.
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
	
	/// <summary>
	/// Pressing A enters the first available egg. Only when no egg is in reach, and only in
	/// CrawlerPhase2 with at least one gesture recorded, does it submit the drawn gesture instead.
	/// </summary>
	protected override void CheckInput () {
		if (Input.GetKeyDown (KeyCode.A)) {
			if (Accessor.EnterableManagerScript.availableEnterablesToEnter.Count > 0) {
				Accessor.GestureComparer.GetIntoFoundEgg (Accessor.EnterableManagerScript.availableEnterablesToEnter [0]);
			} else if (Accessor.AlchemistCircleScript.gestureList.Count > 0 && Accessor.BossStageMainManagerScript.curBossStagePhase == BossStagePhaseEnum.CrawlerPhase2) {
				Accessor.AlchemistCircleScript.GestureDrawn ();
			}
		}
	}
	
	
	/// <summary>
	/// Health is refilled before the teleport. PreActivate is started without waiting, so the
	/// circle animates while RiseUp is awaited. A further riseUpDuration is then waited on top of
	/// the rise itself.
	/// </summary>
	public IEnumerator InitSecondPhase () {
		_tempHealth = health;
		yield return new WaitForSeconds (0.1f);
		yield return StartCoroutine (TeleportToCenter ());
		yield return new WaitForSeconds (1.5f);
		StartCoroutine (Accessor.AlchemistCircleScript.PreActivate ());
		yield return StartCoroutine (RiseUp ());
		yield return new WaitForSeconds (riseUpDuration);
		yield return null;
	}
	
	/// <summary>
	/// Lands 5 units from the camera-follow x, on the side the boss-stage direction faces. For
	/// example, camera x 20 facing Left gives x 15.
	/// </summary>
	public IEnumerator TeleportToCenter () {
		Vector3 teleportPos = _charGeneric.initCharacterPos;
		Vector3 shieldBoundPos = _charGeneric.shieldBound.localPosition;
		// The shield bound's local x is made positive, then negated when facing right, so it
		// always sits on the side matching the facing.
		shieldBoundPos.x = Mathf.Abs (shieldBoundPos.x);
		
		
		_charGeneric.SetCharDirection (bossStageDirection);
		
		if (_charGeneric._currDirection == DirectionEnum.Left) {
			teleportPos.x = Accessor.SmoothFollowScript.transform.position.x - 5;
		} else {
			teleportPos.x = Accessor.SmoothFollowScript.transform.position.x + 5;
			shieldBoundPos.x = shieldBoundPos.x * -1;
		}
		
		_charGeneric.shieldBound.localPosition = shieldBoundPos;
		
		// Leaving the enterable comes before the move, so the character is unparented when its
		// world position is set.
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
	
	/// <summary>
	/// Eases only the y coordinate to 0 over riseUpDuration with a cubic in-out curve. The
	/// coroutine finishes when that task finishes.
	/// </summary>
	IEnumerator RiseUp () {
		//temporarily moving z pos to be displayed in front of UiFadeLayer
		_charGeneric.MoveLumInFrontOfUIFadeLayer ();
		
		Accessor.SoundManagerScript.Play_LumAscendSound ();
		
		Vector3 targetPos = transform.position;
		targetPos.y = 0;
		
		Task Rising = new Task (
			Utilities.EaseFuncPos (gameObject, targetPos, 0.0f, 1.0f, 0f,
				riseUpDuration, Utilities.EaseInOutCubic));
		yield return Rising.task.StartAndWait ();
	}
	
}
