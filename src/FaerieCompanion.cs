using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class FaerieCompanion : CompanionBase {
	public float distanceFromEnemies;
	public float defaultDistance;
	public float defaultDampTime;
	public float minDampTime;
	public float maxDampTime;
	public float minAttackInterval;
	public float maxAttackInterval;
	public float maxDistanceFromEnemy;

	private static Vector3 shaderInterval = new Vector3(0.3f, 0f, 0f);


	private bool _canAttack;
	private bool _isAttacking;
	private bool _isTargetEnemy;
	private Enemy _targetEnemy; //the enemy this FAERIE will attack
	private bool _isAttackSucceeded; 
	private Renderer _arrowRenderer;
	private JumpLineScript _arrowLine;
	private Vector3 _attackPos;
	private tk2dSprite explosionEffect;
	private tk2dSprite _arrowSprite;



	/****************************/
	/*******EXTERNAL METHODS*****/
	/****************************/
	/* EXTERNAL METHODS */
	//Initializes the faerie.
	private void Awake() {
		// Order matters: InitDistanceFromCamera reads the mesh bounds and InitArrow looks up named
		// children; both must run before Activate uses their results.
		InitMoveBounds();
		InitSpriteList();
		InitDistanceFromCamera();
		InitArrow();
	}
	//Called by the CompanionController Class to Initialize companion for new game.
	public override IEnumerator InitNewGame() {
		yield return StartCoroutine(Activate());
	}

	//Initialized the arrow participants for the attack.
	private void InitArrow() {
		// Expects children named "c_faerie_arrow" and "explosioneffect"; if either is missing,
		// Awake fails on the component lookups.
		GameObject arrowObj = Utilities.FindInChildren(this.gameObject, "c_faerie_arrow");
		_arrowRenderer = arrowObj.renderer;
		_arrowSprite = arrowObj.GetComponent<tk2dSprite>();
		_arrowLine = arrowObj.GetComponent<JumpLineScript>();
		explosionEffect = Utilities.FindInChildren(this.gameObject, "explosioneffect").GetComponent<tk2dSprite>();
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

		// Cleared before Move starts so the first frames follow the character, not _attackPos.
		_isTargetEnemy = false;
		//move in spawn position.
		this.transform.position = _spawnPos;
		//Play Idle Animation
		SetAnimation(_defaultAnimName, WrapMode.Loop, 0f);
		//Companion spawn becomes visible.
		SetRenderers(true);
		
		// The arrow and explosion start hidden each game, since SetRenderers(true) turned on every
		// sprite, including these.
		_arrowSprite.renderer.enabled = false;
		explosionEffect.renderer.enabled = false;
		yield return new WaitForSeconds(0.3f);
		// Movement starts only after the 0.3 s spawn pause.
		_canMove = true;
		_canChangeDirection = true;
		//setup companion to start updating
		StartCoroutine(FaerieProgress());

	}

	void Update() {
	}

	//handles the behaviours of this faerie when the game changes gamestate.
	IEnumerator FaerieProgress() {
		// Movement runs during any game state; attacks wait for GameDuring plus a further 3 s.
		StartCoroutine(Move());

		while (Accessor.GameStateScript.CurGameState != GameStateEnum.GameDuring) {
			yield return null;
		}

		yield return new WaitForSeconds(3f);
		StartCoroutine(AttackEnemyProgress());

	}

	//Setting up the Move Loop of the spawn.
	IEnumerator Move() {
		SetAnimation(_defaultAnimName, WrapMode.Loop);
		while (_canMove) {
			//once in a while the spawn will try to face
			//what the character is facing.
			CheckDirection();

			//Follow the targeted transform.

			if (!_isTargetEnemy) {
				FollowTarget();
			} else {
				// While attacking, the faerie flies to a fixed offset beside the enemy instead of
				// following a transform.
				FollowTarget(_attackPos);
			}

			// Paced with the physics step to match the fixedDeltaTime passed to SmoothDamp.
			yield return new WaitForFixedUpdate();
		}
	}
	//Progress handling the attacking behaviour of this Faerie towards Enemies.
	IEnumerator AttackEnemyProgress() {
		_canAttack = true;
		while (_canAttack) {
			// A new interval is drawn each pass, but it is only used after a successful attack.
			float attackInterval = Utilities.NextFloat(minAttackInterval, maxAttackInterval);
			//can only attack when the companion is not paused.
			if (!isPaused) {

				_isAttackSucceeded = false;

				SelectEnemyToAttack();

				//found an enemy to attack
				//fly towards the enemy.
				if (_targetEnemy != null) {
					_isTargetEnemy = true;
					//make sure that this faerie always flies the way where the enemy is facing.
					if (_targetEnemy.transform.position.x < this.transform.position.x) {
						// The faerie places itself 7 units on the far side of the enemy from where
						// it came, and faces back toward it.
						SetCompanionDirection(DirectionEnum.Right);
						_attackPos = _targetEnemy.transform.position + new Vector3(7f,0f,0f);
					}
					else{
						SetCompanionDirection(DirectionEnum.Left);
						_attackPos = _targetEnemy.transform.position - new Vector3(7f,0f,0f);
					}
					// Facing is locked during the approach so CheckDirection cannot undo the
					// chosen side.
					_canChangeDirection = false;
					//wait for this faerie to fly to its enemy target.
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
						// Failed or skipped attacks retry after only the 0.5 s wait below.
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
		// Only the first in-bounds enemy is considered; if it is inactive or out of range, no
		// other candidate is tried this round.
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

	/*The attacking progress for the faerie.*/
	IEnumerator AttackEnemy() {
		_isAttacking = true;
		_canChangeDirection = false;
		//play attack animation
		SetAnimation(_attackAnimName, WrapMode.ClampForever, 0.3f);

		float curTime = 0f;
		// Computed but not used in the lines shown.
		float step = 0.6f / (animation[_attackAnimName].length - 0.16f);
		Vector3 stepIterator = -shaderInterval;

		//wait for the attack animation to pretty much end.
		yield return new WaitForSeconds(animation[_attackAnimName].length - 0.35f);

		if (!_arrowSprite.renderer.enabled) {
			// The arrow fades in over 0.35 s, matching the time cut from the animation wait above.
			yield return StartCoroutine(Utilities.FadeVertexColor(_arrowSprite, 0.35f, 0f, 1f, false));
		}
		//once the animation finishes
		//and the enemy has not been attacked or disappeared
		if (_targetEnemy != null && _targetEnemy.gameObject.activeInHierarchy &&
		    Accessor.CharacterScript._curParentEnemy != _targetEnemy) {
			//attack is successful
			_isAttackSucceeded = true;
			// Removed from the list first so that neither companion selects it again during the
			// delays that follow.
			Accessor.EnemyCollector.RemoveFromEnemyList(_targetEnemy);
			ShootTarget();

			yield return new WaitForSeconds(0.34f);
			// Before the explosion, the enemy is whitened, reverted, lit and given its speed back.
			_targetEnemy.SetMaterial(Accessor.CharacterGenericScript.WhiteMaterial);
			
			_targetEnemy.RevertEnemy();
			Accessor.CharacterScript.ExposeEnemyWLight(_targetEnemy);
			_targetEnemy.ResetSpeed();
			
			yield return new WaitForSeconds(0.2f);
			//explode it.
			Accessor.ExplosionManagerScript.ExplodeEnemiesInArea(_targetEnemy.bodyMeshRenderer.bounds, 5f);
			ExplodeEffect();
			Accessor.ExplosionManagerScript.ExplodeEnemy(_targetEnemy);

		}

		//revert to default animations
		SetAnimation(_defaultAnimName, WrapMode.Loop, 0.7f);
		_canChangeDirection = true;
		_isAttacking = false;

	}

	void ExplodeEffect() {
		// Must run before ExplodeEnemy, while _targetEnemy still refers to the attacked enemy.
		explosionEffect.transform.position = _targetEnemy.position;
		explosionEffect.renderer.enabled = true;
		StartCoroutine(Utilities.ScaleSpriteAndFade(explosionEffect, 0.7f,
		                                            0f,2f,1f,0f,0f,0f,false));
	}

	/*Method that starts the shooting arrow progress starts*/
	void ShootTarget() {
		// bounds.min + extents equals bounds.center, so the line runs from the center of the arrow
		// to the center of the enemy body.
		Vector3 arrowPos = _targetEnemy.bodyMeshRenderer.bounds.min + _targetEnemy.bodyMeshRenderer.bounds.extents;
		Vector3 startPos = _arrowRenderer.bounds.min + _arrowRenderer.bounds.extents;
		// z is taken from the arrow so both endpoints lie in the same depth plane.
		arrowPos.z = startPos.z;

		_arrowLine.SetPositionsAndColor(startPos, arrowPos);
		_arrowLine.InvokeFader();
		_arrowSprite.renderer.enabled = false;


	}

	/****************************/
	/*******INTERNAL METHODS*****/
	/*EACH METHOD SPECIFICALLY RESERVED FOR ITS OWN PROGRESS*/
	/****************************/
	//control this sub-companion to follow the current target transform.
	void FollowTarget() {
		_targetPos = _curActiveTarget.position;

		MoveToTarget();
	}

	//control this sub-companion to follow the given position.
	void FollowTarget(Vector3 position) {
		_targetPos = position;
		MoveToTarget();
	}

	/*Method that actually does the movement logic*/
	void MoveToTarget() {
		// The x clamp applies before y is chosen, so enemy attack positions are also kept within
		// the ground bounds.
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

	//Waits until the companion reaches the current target transform.
	protected override IEnumerator WaitForReachTarget() {
		// Stops waiting early if the enemy is deactivated, so the attack check that follows can
		// reject it.
		while (_targetEnemy.gameObject.activeInHierarchy && Mathf.Abs(this.transform.position.x - _targetPos.x) > 0.2f) {
			yield return null;
		}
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

		// While an attack is playing, only the stored names change, so the attack animation is not
		// cut off.
		if (!_isAttacking) {
			SetAnimation(_defaultAnimName, WrapMode.Loop, 0f);
		}
	}

}
