/*
 * Runs a companion that trails the character and periodically flies off to collect nearby sparks.
 * After Activate, a movement loop damps the companion toward _curActiveTarget each physics step.
 * Once the game state reaches GameDuring plus 3 s, a collection loop starts. That loop repeatedly
 * retargets _curActiveTarget onto the closest eligible collectable, then collects it. When none
 * remains, it returns to the character and waits a random interval before searching again.
 * _isTargetCollectable and _targetCollectable are shared between the two loops and decide which
 * height FollowTarget aims at.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectorCompanion : CompanionBase {

	/// <summary>
	/// A collectable further than this from the character, in the x-y plane, is never chosen.
	/// </summary>
	public float maxCollectableDistanceFromLum;
	public float distanceFromLum;
	public float defaultDistance;
	public float defaultDampTime;
	public float minDampTime;
	public float maxDampTime;
	public float collectableDampTime;
	public float minCollectInterval;
	public float maxCollectInterval;
	private bool _canCollect;
	private bool _isCollecting;
	private bool _isTargetCollectable;
	private ICollectable _targetCollectable;
	
	#region Monobehaviour Overrides
	
	private void Awake () {
		InitMoveBounds ();
		InitSpriteList ();
		InitDistanceFromCamera ();
	}
	
	#endregion
	
	/// <summary>
	/// Spawns the companion and waits the 0.3 s settle time before movement is enabled.
	/// </summary>
	public override IEnumerator InitNewGame () {
		yield return StartCoroutine (Activate ());
	}
	
	protected override IEnumerator Activate () {
		GenerateDirection ();
		GenerateSpawnPos ();
		
		SetCompanionDirection ();
		SetFollowTarget (Accessor.Character.transform);	
		_isTargetCollectable = false;
		
		transform.position = _spawnPos;
		
		SetAnimation (_defaultAnimName, WrapMode.Loop, 0.0f);
		SetRenderers (true);
		
		yield return new WaitForSeconds (0.3f);
		
		_canMove = true;
		_canChangeDirection = true;
		StartCoroutine (HunterProgress ());
	}
	
	
	/// <summary>
	/// Movement starts immediately, but collecting waits until the game is in GameDuring and then a
	/// further 3 s.
	/// </summary>
	private IEnumerator HunterProgress () {
		StartCoroutine (Move ());
		while (Accessor.GameStateScript.CurGameState != GameStateEnum.GameDuring) {

			yield return null;
		}
		
		yield return new WaitForSeconds (3f);
		
		StartCoroutine (CollectCollectableProgress ());
	}
	
	private IEnumerator Move () {
		SetAnimation (_defaultAnimName, WrapMode.Loop, 0.7f);
		
		while (_canMove) {
			CheckDirection ();
			FollowTarget ();
			
			yield return new WaitForFixedUpdate ();
		}
	}
	
	/// <summary>
	/// While not paused, sparks are collected one by one until no eligible one is close. The
	/// companion then goes back to the character. Each round, paused or not, ends with a wait of
	/// random length between minCollectInterval and maxCollectInterval.
	/// </summary>
	private IEnumerator CollectCollectableProgress () {
		_canCollect = true;
		bool hasCloseCollectables = true;
		
		while (_canCollect) {
			float attackInterval = Utilities.NextFloat (minCollectInterval, maxCollectInterval);
			hasCloseCollectables = true;
			
			if (!isPaused) {
				while (hasCloseCollectables) {
					SelectCollectableToCollect ();
					
					if (_targetCollectable != null) {
						SetFollowTarget (_targetCollectable.GetGameObject ().transform);
						
						_isTargetCollectable = true;
						yield return StartCoroutine (WaitForReachTarget ());
					} else {
						hasCloseCollectables = false;
					}
					
					// The target is rechecked after the approach because it may have been
					// deactivated or moved to layer 13 while the companion flew to it.
					if (_targetCollectable != null && _targetCollectable.GetGameObject ().activeSelf && _targetCollectable.GetCollider ().gameObject.layer != 13) {
						yield return StartCoroutine (CollectCollectable ());
					}
				}
				
				SetFollowTarget (Accessor.Character.transform);
				_isTargetCollectable = false;
			}
			
			else {
				yield return null;
			}
			
			yield return new WaitForSeconds (attackInterval);
		}
	}
	
	/// <summary>
	/// The target x is clamped to the move bounds. The y depends on the case: the collectable's own
	/// height, or a height of distanceFromLum above the enemy the character is in or above the
	/// character's head.
	/// </summary>
	private void FollowTarget () {
		_targetPos = _curActiveTarget.position;
		
		if (_minBoundX > _targetPos.x) {
			_targetPos.x = _minBoundX;
		} else if (_maxBoundX < _targetPos.x) {
			_targetPos.x = _maxBoundX;
		}
		
		if (_isTargetCollectable) {
			_targetPos.y = _targetCollectable.GetGameObject ().transform.position.y;
		} else {
			if (Accessor.CharacterScript.IsInEnemy) {
				_targetPos.y = Accessor.CharacterScript._curParentEnemy.highestMeshRenderer.bounds.max.y + distanceFromLum;
			} else {
				_targetPos.y = Accessor.CharacterGenericScript.LumHeadRenderer.bounds.max.y + distanceFromLum;
			}
		}
		
		_targetPos.z = transform.position.z;
		
		// The damp time shrinks as the horizontal gap grows, which speeds up the catch-up. For
		// example, defaultDampTime 0.2, defaultDistance 5 and a gap of 2 give 0.5 before clamping
		// to the min/max range. A collectable target overrides this with collectableDampTime.
		_curDampTime = defaultDampTime * defaultDistance / Mathf.Abs (_targetPos.x - transform.position.x);
		if (_curDampTime > maxDampTime) {
			_curDampTime = maxDampTime;
		} else if (_curDampTime < minDampTime) { 
			_curDampTime = minDampTime;
		}
		if (_isTargetCollectable) {
			_curDampTime = collectableDampTime;
		}
		
		// fixedDeltaTime is used because this runs once per WaitForFixedUpdate step.
		transform.position = Vector3.SmoothDamp (transform.position, _targetPos, ref _velocity, _curDampTime, 
												 float.PositiveInfinity, Time.fixedDeltaTime);
	}
	
	/// <summary>
	/// Only Spark and LifeSpark collectables whose collider is not on layer 13 qualify. A closest
	/// pick that is inactive is discarded, leaving no target.
	/// </summary>
	private void SelectCollectableToCollect () {
		List<ICollectable> collectableList = Accessor.CollectableCollector.allCollectablesInGame.FindAll (
			delegate (ICollectable val) {
				return 	val.GetCollider().gameObject.layer != 13
				&& (val.GetCollectableType() == CollectableTypeEnum.Spark 
						|| val.GetCollectableType() == CollectableTypeEnum.LifeSpark);
			}
		);
		
		if (collectableList.Count > 0) {
			_targetCollectable = GetClosestCollectable (collectableList);
			
			if (_targetCollectable != null && _targetCollectable.GetGameObject ().activeSelf == false) {
				_targetCollectable = null;
			}
		} else {
			_targetCollectable = null;
		}
	}
	
	/// <summary>
	/// Direction changes are frozen during the 0.5 s attack so the attack animation is not replaced
	/// midway.
	/// </summary>
	private IEnumerator CollectCollectable () {
		_isCollecting = true;
		_canChangeDirection = false;
		
		SetAnimation (_attackAnimName, WrapMode.ClampForever, 0.7f);
		
		yield return new WaitForSeconds (0.5f);
		
		//have to check again because these are the ones that changed position or disappeared in between the waiting time
		if (_targetCollectable != null && _targetCollectable.GetGameObject().activeSelf && _targetCollectable.GetCollider().gameObject.layer != 13) {
			Accessor.ParticleManagerScript.Activate_SmallStar_Explode(_targetCollectable.GetGameObject().transform.position);
			_targetCollectable.Collected ();
		}
		
		SetFollowTarget (Accessor.Character.transform);
		_isTargetCollectable = false;
		_canChangeDirection = true;
		
		_isCollecting = false;
	}
	
	/// <summary>
	/// Left facing uses the plain clip names and right facing the mirrored ones. The idle clip is
	/// replayed only when no collection is in progress.
	/// </summary>
	protected override void SetCompanionAnimations () {
		if (_direction == DirectionEnum.Left) {
			_defaultAnimName = "Idle";
			_attackAnimName = "Attack";
		} else {
			_defaultAnimName = "Idle_mirror";
			_attackAnimName = "Attack_mirror";
		}
		
		if (_isCollecting == false) {
			SetAnimation (_defaultAnimName, WrapMode.Loop, 0.2f);
		}
	}
	
	/// <summary>
	/// Expects a non-empty list; the caller checks this. It picks the candidate nearest the
	/// companion, but returns it only if that candidate is also within
	/// maxCollectableDistanceFromLum of the character.
	/// </summary>
	private ICollectable GetClosestCollectable (List<ICollectable> collectableList) {
			ICollectable closeCollectable = collectableList[0];
			float distance = Vector3.Distance (closeCollectable.GetGameObject ().transform.position, transform.position);
			
			for (int i = 1; i < collectableList.Count; i++) {
				
				Vector2 v1 = new Vector2 (collectableList [i].GetGameObject ().transform.position.x,
											collectableList [i].GetGameObject ().transform.position.y);
				Vector2 v2 = new Vector2 (transform.position.x, transform.position.y);
				
				float curDistance = Vector2.Distance (v1, v2);
				
				if (curDistance < distance) {
					distance = curDistance;
					closeCollectable = collectableList [i];
				}
			}
			
			Vector2 v3 = new Vector2 (Accessor.Character.transform.position.x,
											Accessor.Character.transform.position.y);
			Vector2 v4 = new Vector2 (closeCollectable.GetGameObject().transform.position.x, closeCollectable.GetGameObject().transform.position.y);
			
			float curDistance2 = Vector2.Distance (v3, v4);
			if (curDistance2 < maxCollectableDistanceFromLum) {
				return closeCollectable;
			}
			
		return null;
	}
}
