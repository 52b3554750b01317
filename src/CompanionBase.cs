using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Base companion class
public abstract class CompanionBase : MonoBehaviour {
	//types of Companions available
	public CompanionTypeEnum companionType;

	//for measuring distance from the Camera limit.
	public MeshRenderer widestMeshRenderer;
	public Animation animation;
	
	protected Vector3 _spawnPos;
	protected Vector3 _targetPos;
	protected Vector3 _velocity = Vector3.zero;
	protected DirectionEnum _direction;
	protected string _defaultAnimName;
	protected string _attackAnimName;
	
	//The array of tk2dSprite components attached to this gameObject.
	protected List<tk2dSprite> _spriteList;

	//Moving boundaries
	protected float _minBoundX;
	protected float _maxBoundX;

	protected float _distanceFromCamera;

	//Default Bool Controls
	protected bool _canMove;
	protected Transform _curActiveTarget;
	protected float _curDampTime;
	protected bool _canChangeDirection;

	public bool isPaused = false;

	/****************************/
	/*******API for All Companions*******/
	/****************************/
	//Initializes a companion new game.
	public abstract IEnumerator InitNewGame();
	//Activates a companion
	protected abstract IEnumerator Activate();
	//Sets up the animations of companions given that their direction might have changed
	protected abstract void SetCompanionAnimations();

	//Initializes up the list of tk2dSprite components attached to this gameObject.
	protected virtual void InitSpriteList() {
		// Includes sprites on this object and on every descendant, since GetComponentsInChildren
		// returns this transform as well; inactive children are skipped.
		_spriteList = new List<tk2dSprite>();
		tk2dSprite s;
		Transform[] allChildren = this.GetComponentsInChildren<Transform>();
		foreach (Transform tr in allChildren) {
			s = tr.GetComponent<tk2dSprite>();
			if (s != null) {
				_spriteList.Add(s);
			}
		}
	}
	//Method to be called before initiall new game to do any non overridable pre-setting initializations
	public virtual void PreInitNewGame() {
		// The object is activated but its sprites are hidden, so it exists without showing until
		// Activate turns the renderers on.
		this.gameObject.SetActive(true);
		SetRenderers(false);
	}

	//Method to be called at the end of game scene to do any non overridable post-game actions
	public virtual void FinishGameScene() {
		// Stopping coroutines first halts the Move and attack loops before the object goes
		// inactive.
		StopAllCoroutines();
		this.gameObject.SetActive(false);
	}

	//Method to be called when the Character dies to the companion.
	public virtual void GameOver() {
		StopAllCoroutines();
		// The death effect is spawned at the current position before deactivation, while that
		// position is still valid.
		Accessor.ParticleManagerScript.Activate_Companion_Death_Explode(this.transform.position);
		this.gameObject.SetActive(false);
	}

	//Stops the companion and deactivates it.
	protected virtual void Deactivate() {
		StopAllCoroutines();
		this.gameObject.SetActive(false);
	}

	//Sets up moving boundaries
	protected virtual void InitMoveBounds() {
		// The minimum comes from the right bound and the maximum from the left; MoveToTarget
		// clamps against them in that order, so swapping them changes which edge is enforced.
		_minBoundX = Accessor.GroundRightBound.transform.position.x;
		_maxBoundX = Accessor.GroundLeftBound.transform.position.x;
	}
	//Setup distance the Companion will stay from the camera at all times.
	protected void InitDistanceFromCamera() {
		// Horizontal offset from the pivot to the right edge of the widest mesh; spawn positions
		// are pulled in by this amount so the whole body starts inside the camera edge.
		_distanceFromCamera = widestMeshRenderer.bounds.max.x - this.gameObject.transform.position.x;
	}
	//Generates the next direction this companion will take.
	protected virtual void GenerateDirection() {
		// The upper bound is assumed exclusive, so this yields only the first two enum values.
		_direction = (DirectionEnum) Utilities.NextInt(0,2);
	}

	//Generates the companion's next spawnPos.
	protected virtual void GenerateSpawnPos() {
		if (_direction == DirectionEnum.Right) {
			// Facing right spawns at the right camera edge minus the width offset; for example, an
			// edge at 20 and an offset of 3 give x = 17.
			_spawnPos.x = Accessor.SpawnPointsScript.CameraRightFrustumBound.transform.position.x - _distanceFromCamera;
		} else {
			_spawnPos.x = Accessor.SpawnPointsScript.CameraLeftFrustumBound.transform.position.x + _distanceFromCamera;
		}

		// y and z keep the current transform values; only x is generated.
		_spawnPos.z = this.transform.position.z;
		_spawnPos.y = this.transform.position.y;
	}
	//Method called by methods to Instantaneously set the companion's direction.
	//This calls methods that control sprites and animations.
	protected virtual void SetCompanionDirection() {
		SetSpriteDirections();
		SetCompanionAnimations();
	}
	//Method called by methods to set the companion's direction.
	//This calls methods that control sprites and animations.
	protected virtual void SetCompanionDirection(DirectionEnum direction) {
		_direction = direction;
		SetSpriteDirections();
		SetCompanionAnimations();
	}
	//Takes tk2dSprite component of the Companion sprite, and flips it based on where
	//it currently is to be facing.
	protected virtual void SetSpriteDirections() {
		if (_direction == DirectionEnum.Right) {
			foreach (tk2dSprite s in _spriteList) {
				// A negative x scale mirrors the sprite, so facing Right uses the flipped art.
				s.scale = new Vector3(-1f, 1f, 1f);
			}
		} else {
			foreach (tk2dSprite s in _spriteList) {
				s.scale = new Vector3(1f, 1f, 1f);
			}
		}
	}
	//Method sets Camera renderer for the Companion's sprites to invisible/visible.
	protected virtual void SetRenderers(bool isActive) {
		foreach (tk2dSprite s in _spriteList) {
			s.renderer.enabled = isActive;
		}
	}
	//Setting Animations by crossfading, where the new animation is played immediately.
	//crossFade: fraction of crossfade progression.
	protected virtual void SetAnimation(string animationName, WrapMode wrapmode, float crossfadeDur = 0.7f) {
		animation.wrapMode = wrapmode;
		// The wrap mode is set on the Animation component as a whole before the crossfade; a
		// duration of 0 switches immediately.
		animation.CrossFade(animationName, crossfadeDur);

	}
	//Method called by logic to check whether direction should be changed.
	//Used by methods that have the companion follow some target.
	protected virtual void CheckDirection() {
		if (_canChangeDirection) {
			if (_curActiveTarget == Accessor.Character.transform) {
				// Exact float equality, so copying the character's facing only happens when x
				// values match exactly; otherwise facing follows _targetPos below.
				if (Mathf.Abs(this.transform.position.x - _curActiveTarget.transform.position.x) == 0f && _direction != Accessor.CharacterGenericScript._currDirection) {
					SetCompanionDirection(Accessor.CharacterGenericScript._currDirection);
					return;
				}
			}
			// Facing Left while the target lies to the right, and the reverse, matches the flipped
			// scale convention in SetSpriteDirections.
			if (this.transform.position.x < _targetPos.x && _direction == DirectionEnum.Right) {
				SetCompanionDirection(DirectionEnum.Left);
			} else if (this.transform.position.x > _targetPos.x && _direction == DirectionEnum.Left) {
				SetCompanionDirection(DirectionEnum.Right);
			}
		}
	}

	//Sets the Transform the will be followed by the Companion.
	protected virtual void SetFollowTarget(Transform targetTransform) {
		_curActiveTarget = targetTransform;
	}
	//Waits for this companion to reach the destination
	protected virtual IEnumerator WaitForReachTarget() {
		// Arrival is judged on x only, within 0.2 units.
		while (Mathf.Abs(this.transform.position.x - _curActiveTarget.transform.position.x) > 0.2f) {
			yield return null;
		}
	}
	public void PauseCompanion() {
		isPaused = true;
	}

	public void ResumeCompanion() {
		isPaused = false;
	}


}
