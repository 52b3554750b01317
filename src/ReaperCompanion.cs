using UnityEngine;
using System.Collections;

public class ReaperCompanion : CompanionBase {
	public float distanceFromEnemies;
	public float defaultDistance;
	public float defaultDampTime;
	public float minDampTime;
	public float maxDampTime;
	public float minAttackInterval;
	public float maxAttackInterval;
	public float maxDistanceFromEnemy;

	private bool _canAttack;
	private bool _isAttacking;
	private bool _isTargetEnemy;
	private Enemy _targetEnemy; //the enemy this REAPER will attack
	private bool _isAttackSucceeded;


	/****************************/
	/*******EXTERNAL METHODS*****/
	/****************************/
	/* EXTERNAL METHODS */
	//Initializes the reaper.
	void Awake() {
		InitMoveBounds();
		InitSpriteList();
		InitDistanceFromCamera();
	}
	//Called by the CompanionController Class to Initialize companion for new game.
	public override IEnumerator InitNewGame() {
		yield return StartCoroutine(Activate());
	}

	//Setting up the companions spawn position and then bring it into the appropriate positions.
	protected override IEnumerator Activate() {
		//generate the direction which this spawn will be facing
		GenerateDirection();

		//generate the position where this companion will spawn at
		GenerateSpawnPos();

		//setup the companions rotation and animations for its direction
		SetCompanionDirection();

		//set the spawns' target transform to follow to the spark.
		SetFollowTarget(Accessor.Character.transform);

		_isTargetEnemy = false;
		//move in spawn position.
		this.transform.position = _spawnPos;
		//Play Idle Animation
		SetAnimation(_defaultAnimName, WrapMode.Loop, 0f);
		//Companion spawn becomes visible.
		SetRenderers(true);
		yield return new WaitForSeconds(0.3f);
		_canMove = true;
		_canChangeDirection = true;
		//setup companion to start updating
		StartCoroutine(ReaperProgress());

	}

	//handles the behaviours of this reaper when the game changes gamestate.
	IEnumerator ReaperProgress() {
		// Movement starts at once; attacks begin 3 s after the state reaches GameDuring.
		StartCoroutine(Move());

		while (Accessor.GameStateScript.CurGameState != GameStateEnum.GameDuring) {
			yield return null;
		}

		yield return new WaitForSeconds(3f);
		StartCoroutine(AttackEnemyProgress());

	}

	//Setting up the Move Loop of the spawn.
	IEnumerator Move() {
		// Uses the default 0.7 s crossfade, unlike the instant switch in Activate.
		SetAnimation(_defaultAnimName, WrapMode.Loop);
		while (_canMove) {
			//once in a while the spawn will try to face
			//what the character is facing.
			CheckDirection();

			//Follow the targeted transform.
			FollowTarget();

			yield return new WaitForFixedUpdate();
		}
	}
	//Progress handling the attacking behaviour of this Reaper towards Enemies.
	IEnumerator AttackEnemyProgress() {
		_canAttack = true;
		while (_canAttack) {
			// A new interval is drawn each pass; it is only used after a successful attack.
			float attackInterval = Utilities.NextFloat(minAttackInterval, maxAttackInterval);
			//can only attack when the companion is not paused.
			if (!isPaused) {

				_isAttackSucceeded = false;

				SelectEnemyToAttack();

				//found an enemy to attack
				//fly towards the enemy.
				if (_targetEnemy != null) {
					// The reaper follows the enemy's transform directly and takes the y position
					// above it.
					SetFollowTarget(_targetEnemy.transform);
					_isTargetEnemy = true;
					//wait for this reaper to fly to its enemy target.
					yield return StartCoroutine(WaitForReachTarget());
				}
				
				//check if target still exists and if character isn't sparkling on it.
				if (_targetEnemy != null && Accessor.CharacterScript._curParentEnemy != _targetEnemy) {
					//attack it.
					yield return StartCoroutine(AttackEnemy());

					//Return to the same position as the Character.
					SetFollowTarget(Accessor.Character.transform);
					_isTargetEnemy = false;

					//if attack succeed, then wait for a while before doing another attack.
					if (_isAttackSucceeded) {
						yield return new WaitForSeconds(attackInterval);
					}
				}
				else{
					SetFollowTarget(Accessor.Character.transform);
					_isTargetEnemy = false;
				}

				yield return new WaitForSeconds(0.5f);
			}
			else {
				yield return null;
			}
		}
	}


	/*Choosing which enemy to pick*/
	void SelectEnemyToAttack() {
		// Only the first in-bounds enemy is checked; if it fails the active or range test, nothing
		// is attacked this round.
		if (Accessor.EnemyCollector.enemiesInBounds.Count > 0) {
			//Only contains a list of enemies that have activated
			//and is visible on the camera.
			_targetEnemy = Accessor.EnemyCollector.enemiesInBounds[0];
			
			Vector2 childPos = new Vector2(this.transform.position.x, this.transform.position.y);
			Vector2 targetEnemyPos = new Vector2(_targetEnemy.transform.position.x, _targetEnemy.transform.position.y);
			float distFromTarget = Vector2.Distance(childPos, targetEnemyPos);
			
			if (!_targetEnemy.gameObject.activeSelf || maxDistanceFromEnemy < distFromTarget) {
				_targetEnemy = null;
			}
			
		} else {
			_targetEnemy = null;
		}
	}


	/*The attacking progress for the reaper.*/
	/********HIGHLY DETAILED*******/
	IEnumerator AttackEnemy() {
		_isAttacking = true;
		_canChangeDirection = false;
		//play attack animation
		SetAnimation(_attackAnimName, WrapMode.ClampForever, 0.7f);
		
		//wait for the attack animation to end.
		yield return new WaitForSeconds(animation[_attackAnimName].length);

		//once the animation finishes
		//and the enemy has not been attacked or disappeared
		if (_targetEnemy != null && Accessor.CharacterScript._curParentEnemy != _targetEnemy) {
			//attack successful
			_isAttackSucceeded = true;
			// The reaper does not remove the enemy from enemiesInBounds itself.
			Accessor.ExplosionManagerScript.ExplodeEnemy(_targetEnemy);
		}

		//revert to default animations
		SetAnimation(_defaultAnimName, WrapMode.Loop, 0.7f);
		_canChangeDirection = true;
		_isAttacking = false;
		
	}



	/****************************/
	/*******INTERNAL METHODS*****/
	/*EACH METHOD SPECIFICALLY RESERVED FOR ITS OWN PROGRESS*/
	/****************************/
	//control this sub-companion to follow the current target transform.
	void FollowTarget() {
		_targetPos = _curActiveTarget.position;

		// The minimum is clamped first; because _minBoundX comes from the right bound, this order
		// decides which edge takes effect.
		if (_minBoundX > _targetPos.x) {
			_targetPos.x = _minBoundX;
		}
		else if (_maxBoundX < _targetPos.x) {
			_targetPos.x = _maxBoundX;
		}
		if (_isTargetEnemy) {
			_targetPos.y = _targetEnemy.highestMeshRenderer.bounds.max.y + distanceFromEnemies;
		}
		else if (Accessor.CharacterScript.IsInEnemy) {
			_targetPos.y = Accessor.CharacterScript._curParentEnemy.highestMeshRenderer.bounds.max.y + distanceFromEnemies;
		}
		else {
			_targetPos.y = Accessor.CharacterGenericScript.LumHeadRenderer.bounds.max.y + distanceFromEnemies;
		}
		_targetPos.z = this.transform.position.z;
		
		//Determine how quick it needs to reach target based on its speed
		_curDampTime = defaultDampTime * defaultDistance / Mathf.Abs(_targetPos.x - this.transform.position.x);
		if (_curDampTime > maxDampTime) {
			_curDampTime = maxDampTime;
		}
		else if (_curDampTime < minDampTime) {
			_curDampTime = minDampTime;
		}
		this.transform.position = Vector3.SmoothDamp(this.transform.position, _targetPos, 
		                                                    ref _velocity, _curDampTime, Mathf.Infinity, Time.fixedDeltaTime);
	}

	/*Sets the appropriate Animation, for each direction that the companion is facing*/
	protected override void SetCompanionAnimations() {
		if (_direction == DirectionEnum.Right) {
			_defaultAnimName = "Idle";
			_attackAnimName = "Attack";
		} else {
			_defaultAnimName = "Idle_mirror";
			_attackAnimName = "Attack_mirror";
		}

		// During an attack, only the names are swapped, so the attack clip keeps playing.
		if (!_isAttacking) {
			SetAnimation(_defaultAnimName, WrapMode.Loop, 0f);
		}
	}

}
