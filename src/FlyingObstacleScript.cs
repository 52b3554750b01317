/*
 * Drives one flying obstacle across the play area. Activate picks a random direction, spawn point,
 * target x and speed, shows the object, sets its facing and walk animation, then starts a
 * coroutine that moves it along the x axis each frame. When that coroutine sees the obstacle pass
 * targetPos.x, it asks the obstacle manager to deactivate it; ExplodeObstacle does the same after
 * spawning a ground-hit particle. StopObstacle and ResumeObstacle pause movement by parking the
 * speed in a saved copy. The IObstacle members expose family, type, unlock level, renderer and a
 * one-shot life spark hit flag to other code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlyingObstacleScript : MonoBehaviour, IObstacle {
	public int unlockLevel;
	public float minSpeed;
	public float maxSpeed;

	IObstacle obstacleInterface;
	EnemyFamilyEnum obstacleFamily;
	ObstacleType obstacleType;

	Renderer bodyRenderer;

	DirectionEnum flyingDirection;
	Vector3 spawnPos;
	Vector3 targetPos;
	Vector3 flyingVector;

	float speed;
	float _prevSpeed;

	string walkAnimationString = string.Empty;

	List<tk2dSprite> spriteList;

	ObstaclePrefabScript parentObstaclePrefab;

	bool isFirstHitToLifeSpark;
	
	// Use this for initialization
	void Awake () {
		obstacleInterface = gameObject.GetInterface<IObstacle>();
		// The body renderer is the first child of the first child. Its bounds drive spawn
		// placement, the explosion position and GetBodyBounds.
		bodyRenderer = this.transform.GetChild(0).GetChild(0).renderer;

		spriteList = new List<tk2dSprite>();
		InitSpriteList();

		// Drops the last seven characters of the object's name before identifying the type; a name
		// shorter than seven characters makes Substring throw.
		obstacleType = TypeIdentifier.IdentifyObstacleName(this.gameObject.name.Substring(0, this.gameObject.name.Length - 7));
	}

	void InitSpriteList(){
		// GetComponentsInChildren includes this object's own transform, so a sprite on the root is
		// collected too.
		foreach(Transform child in this.GetComponentsInChildren<Transform>()){
			if(child.GetComponent<tk2dSprite>() != null){
				spriteList.Add(child.GetComponent<tk2dSprite>());
			}
		}
	}

	// Use this for initialization
	void Start () {
		// The parent's ObstaclePrefabScript is handed back to the obstacle manager whenever this
		// obstacle leaves bounds or explodes.
		parentObstaclePrefab = this.transform.parent.GetComponent<ObstaclePrefabScript>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Activate(){
		GenerateDirection();
		// The spawn point must be computed before the target, because SetTargetPosition copies
		// spawnPos and replaces only its x.
		SetSpawnPosition();
		this.transform.position = spawnPos;
	
		SetTargetPosition();
		SetSpeed();

		// The object must be active before StartCoroutine below, since Unity will not start a
		// coroutine on an inactive GameObject.
		this.gameObject.SetActive(true);

		SetAnimDirection();

		// Resets the one-shot life spark flag so each activation can register a first hit again.
		isFirstHitToLifeSpark = false;
		StartCoroutine(WaitForLeaveBounds());
	}

	public void Deactivate(){
		// Deactivating the GameObject also stops a running WaitForLeaveBounds coroutine.
		this.gameObject.SetActive(false);
	}

	IEnumerator WaitForLeaveBounds(){
		while(!CheckLeaveBounds()){
			MoveObstacle();
			yield return null;
		}

		OutOfBounds();
	}

	void MoveObstacle(){
		Vector3 moveTo = this.transform.position;
		// Moves speed units per second along flyingVector; after StopObstacle sets speed to 0 the
		// position holds.
		moveTo += flyingVector * speed * Time.deltaTime;
		this.transform.position = moveTo;
	}
	

	/// <summary>
	/// Only the x coordinate is tested, so y and z never end the flight.
	/// </summary>
	bool CheckLeaveBounds(){
		if(flyingDirection == DirectionEnum.Left){
			if(this.transform.position.x > targetPos.x){
				return true;
			}
		}

		if(flyingDirection == DirectionEnum.Right){
			if(this.transform.position.x < targetPos.x){
				return true;
			}
		}

		return false;
	}

	void GenerateDirection(){
		// Left gets a +x flying vector and any other value gets a -x vector.
		flyingDirection = (DirectionEnum)Utilities.NextInt(0,2);

		if(flyingDirection == DirectionEnum.Left){
			flyingVector = new Vector3(1f, 0f, 0f);
		}else{
			flyingVector = new Vector3(-1f, 0f, 0f);
		}
	}

	void SetSpawnPosition(){
		Vector3 target = new Vector3();
		if(flyingDirection == DirectionEnum.Left){
			// Subtracting the body center's offset from the pivot puts the body's edge on the
			// spawn line: spawn x 10, extents 1 and center 0.5 right of the pivot give 10 - 1 -
			// 0.5 = 8.5, so the body's center sits at 9 and its right edge at 10.
			target.x = Accessor.SpawnPointRightBack.transform.position.x - bodyRenderer.bounds.extents.x - (bodyRenderer.bounds.center.x - this.gameObject.transform.position.x);
		}else{
			target.x = Accessor.SpawnPointLeftBack.transform.position.x + bodyRenderer.bounds.extents.x - (bodyRenderer.bounds.center.x - this.gameObject.transform.position.x);
		}

		// Height is random between the two flying spawn markers, and depth is random between the
		// back and front spawn points.
		target.y = Utilities.NextFloat(Accessor.FlyingObstacleLeftTopSpawn.transform.position.y, Accessor.FlyingObstacleRightBottomSpawn.transform.position.y);
		target.z = Utilities.NextFloat(Accessor.SpawnPointRightBack.transform.position.z, Accessor.SpawnPointRightFront.transform.position.z);

		spawnPos = target;
	}

	void SetTargetPosition(){
		Vector3 target = spawnPos;
		if(flyingDirection == DirectionEnum.Left){
			target.x = Accessor.GroundLeftBound.transform.position.x;
		}else{
			target.x = Accessor.GroundRightBound.transform.position.x;
		}
		targetPos = target;
	}

	void SetSpeed(){
		speed = Utilities.NextFloat(minSpeed, maxSpeed);
	}
	
	
	void OutOfBounds(){
		Accessor.ObstacleManagerScript.DeactivateObstacle(parentObstaclePrefab, obstacleInterface);
	}

	void AddAnimationClips(){
		AnimationClip animClip;

		animClip = Resources.Load("MirrorAnims/" + obstacleType.ToString() + "/walk_mirror", typeof(AnimationClip)) as AnimationClip;
		gameObject.animation.AddClip(animClip, "walk_mirror");
	}

	void SetAnimDirection(){
		Vector3 newDirection = Vector3.zero;

		// Facing comes from the sign of the x scale on every collected sprite, paired with a
		// matching walk clip name.
		if(flyingDirection == DirectionEnum.Left){
			walkAnimationString = "walk";
			newDirection = new Vector3(-1f, 1f, 1f);
		}else{
			walkAnimationString = "walk_mirror";
			newDirection = new Vector3(1f, 1f, 1f);
		}

		foreach(tk2dSprite split in spriteList){
			split.scale = newDirection;
		}
		
		SetAnimation(walkAnimationString, WrapMode.Loop);
	}
	
	void SetAnimation(string animationName, WrapMode wrapMode){
		this.animation.wrapMode = wrapMode;
		this.animation.Play(animationName);		
	}
	
	public void ExplodeObstacle(){
		Accessor.ParticleManagerScript.Activate_Particle_Ground_Hit(RelocateExplodeParticles());
		Accessor.ObstacleManagerScript.DeactivateObstacle(parentObstaclePrefab, obstacleInterface);
	}

	/// <summary>
	/// Returns the top center of the body bounds with z of 0: a center of (2, 3) with a y extent of
	/// 1 gives (2, 4, 0).
	/// </summary>
	Vector3 RelocateExplodeParticles(){
		float newY = bodyRenderer.bounds.extents.y;
		Vector3 newCenter = bodyRenderer.bounds.center;

		return new Vector3(newCenter.x, newCenter.y + newY);
	}
	
	public Bounds GetBodyBounds(){
		return this.bodyRenderer.bounds;
	}

	//////////////////	IOBSTACLE IMPLEMENTATION	//////////////////
	public void SetObstacleFamily(EnemyFamilyEnum family){
		obstacleFamily = family;
	}
	
	public void SetObstacleType(ObstacleType type){
		obstacleType = type;
	}

	public void SetUnlockLevel(int unlockLevel){
		this.unlockLevel = unlockLevel;
	}

	public int GetUnlockLevel(){
		return this.unlockLevel;
	}
	
	public EnemyFamilyEnum GetEnemyFamily(){
		return this.obstacleFamily;
	}
	
	public ObstacleType GetObstacleType(){
		return this.obstacleType;
	}
	
	public GameObject GetGameObject(){
		return this.gameObject;
	}

	public Renderer GetRenderer(){
		return this.bodyRenderer;
	}
	
	public bool IsFirstHitToLifeSpark(){
		return isFirstHitToLifeSpark;
	}

	public void HitToLifeSpark(){
		// Only the first hit sets the flag; it stays true until the next Activate.
		if(!isFirstHitToLifeSpark){
			isFirstHitToLifeSpark = true;
		}
	}

	public void StopObstacle(){
		// A second call before ResumeObstacle saves 0 as the previous speed, so resuming then
		// leaves the obstacle still.
		_prevSpeed = this.speed;
		speed = 0;
	}

	public void ResumeObstacle(){
		speed = _prevSpeed;
	}
}
