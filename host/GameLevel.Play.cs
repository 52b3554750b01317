using System;
using System.Linq;
using UnityEngine;

public static partial class GameLevel
{
	// Prefabs: templates left active under the inactive "PlayPrefabs", so their copies come out active.
	const string Prefabs = "PlayPrefabs/";

	// The hero, the monsters, sparks, bonuses, companions, obstacles, bosses and tutorial objects.
	static void BuildPlay()
	{
		Obj("PlayPrefabs").SetActive(false);
		BuildHero();
		BuildMonsters();
		BuildCollectables();
		BuildCompanionsAndObstacles();
		BuildBosses();
		BuildTutorials();
	}

	// A tk2d sprite at a path, placed locally and showing the sprite named.
	static tk2dSprite PlaySprite(string path, string sprite, float x = 0f, float y = 0f, float size = 1f)
	{
		GameObject go = Obj(path, typeof(MeshRenderer), typeof(tk2dSprite));
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.transform.localScale = new Vector3(size, size, 1f);
		tk2dSprite s = go.GetComponent<tk2dSprite>();
		s.SetSprite(sprite);
		return s;
	}

	// A prefab field set to its template, in place of the empty stand-in Levels.Fill gave it.
	static GameObject PlayPrefab(GameObject filled, GameObject template)
	{
		UnityEngine.Object.DestroyImmediate(filled);
		return template;
	}

	// An Animation on the object at a path, holding clips of the length given.
	static Animation PlayClips(string path, float length, params string[] clips)
	{
		Animation anim = Obj(path, typeof(Animation)).GetComponent<Animation>();
		foreach (string clip in clips)
		{
			anim.AddClip(new AnimationClip { name = clip, length = length }, clip);
		}
		return anim;
	}

	// The names of CharacterInfo's species of a type, as the game reads them.
	static string[] PlaySpecies(EnemyTypeEnum type)
	{
		if (EnemyXMLParser.enemyList == null)
		{
			EnemyXMLParser.InitEnemiesFromXML();
		}
		return EnemyXMLParser.enemyList.Where(e => e.enemyType == type).Select(e => e.stringName).ToArray();
	}

	// A depth k units nearer the game camera than the stage (or than the object named).
	static float PlayNear(float k, string from = "GroundYBound")
	{
		return Obj(from).transform.position.z - (Accessor.GameSceneMainCamera.transform.forward.z < 0f ? -k : k);
	}

	// A pooled collectable: a body with a trigger sphere and a rigidbody, its sprite as child 0.
	static T PlayCollectable<T>(string name, string sprite, float drag) where T : Component
	{
		GameObject go = Obj(Prefabs + name, typeof(Rigidbody), typeof(SphereCollider), typeof(T));
		go.GetComponent<SphereCollider>().isTrigger = true;
		go.GetComponent<SphereCollider>().radius = 0.3f;
		go.GetComponent<Rigidbody>().drag = drag;
		PlaySprite(Prefabs + name + "/" + sprite, sprite, 0f, 0f, 0.5f);
		return go.GetComponent<T>();
	}

	static void BuildHero()
	{
		// The hero stands on the ground in the middle of the map; its look is the lum's parts.
		GameObject hero = Obj("Character", typeof(CharacterCrawlerBossScript), typeof(CharacterMaskedBossScript), typeof(CharacterWingedBossScript));
		PlayClips("Character/mon_lum", 1f, "walk", "walk_mirror").wrapMode = WrapMode.Loop;
		foreach (string part in new[] { "body", "head" })
		{
			PlaySprite("Character/mon_lum/mon_lum_" + part + "_carrier/mon_lum_" + part, "l_" + part + "_lum", 0f, part == "body" ? 0.5f : 1.2f);
			PlaySprite("Character/mon_lum/mon_lum_" + part + "_carrier/mon_lum_" + part + "_shine", "l_" + part + "shine_lum", 0f, part == "body" ? 0.5f : 1.2f);
		}
		PlaySprite("Character/mon_lum/mon_lum_eyes_carrier/mon_lum_eyes", "l_eyes_lum", 0f, 1.2f, 0.6f);
		PlaySprite("Character/mon_lum/mon_lum_eyes_carrier/mon_lum_eyes/mon_lum_eyes_fever", "l_fever_lum");
		Obj("Character/mon_lum/Center").transform.localPosition = new Vector3(0f, 0.8f, 0f);
		Obj("Character/ShieldBound").transform.localPosition = new Vector3(0.8f, 0.8f, 0f);
		Obj("Character/lumBoundsCenter", typeof(LineRenderer)).GetComponent<LineRenderer>().enabled = false;
		PlaySprite("Character/lumGlow", "lum_glow", 0f, 0.2f, 2f);
		PlaySprite("Character/feverGlow_big", "fever_glow_big", 0f, 0.8f, 3f).renderer.enabled = false;
		PlaySprite("Character/feverGlow_big/feverRing", "fever_ring").renderer.enabled = false;
		PlaySprite("Character/feverGlow_small", "fever_glow_small", 0f, 0.8f, 1.5f).renderer.enabled = false;
		PlaySprite("Character/feverGlow_add", "fever_glow_add", 0f, 0.8f, 2f).renderer.enabled = false;
		CharacterGenericScript generic = hero.GetComponent<CharacterGenericScript>();
		generic.BlackMaterial = new Material(Shader.Find("Unlit/Transparent Colored")) { name = "BlackMaterial", color = Color.black };
		generic.WhiteMaterial = new Material(Shader.Find("Unlit/Transparent Colored")) { name = "WhiteMaterial" };
		generic.MinGlowScale = 1.8f;
		generic.MaxGlowScale = 2.2f;
		generic.AuraSecondsToMax = 2f;
		generic.GlowYAxisPosDivideBy = 8f;
		CharacterScript character = hero.GetComponent<CharacterScript>();
		character.TotalGetOutTime = 3f;
		character.GetInTimerBonus = 1f;
		character.EnemySpeedDec = 0.5f;
		character.ShakeRandomConstants = new Vector2(0.05f, 0.1f);
		character.ShakeFrequency = 0.05f;
		character.RotateRandomConstants = new Vector2(-4f, 4f);
		character.slowDownForceRadius = 5f;
		character.slowDownForceMax = 0.5f;
		character.minRecoilForceRadius = 1.5f;
		character.maxRecoilForceRadius = 3f;
		character.recoilForceRadius = 2f;
		character.feverModeRadius = 4f;
		character.feverModeStarNeeded = 5;
		character.feverModeDuration = 8f;
		character.feverFinishTime = 2f;
		character.extraTimeForEachLifeSpark = 0.5f;
		foreach (CharacterBossBaseScript boss in hero.GetComponents<CharacterBossBaseScript>())
		{
			boss.health = 3;
			boss.characterBossType = boss is CharacterCrawlerBossScript ? MapEnum.Forest : boss is CharacterMaskedBossScript ? MapEnum.Cave : MapEnum.Mountain;
		}
		hero.GetComponent<CharacterCrawlerBossScript>().riseUpDuration = 3f;
		hero.transform.position = Obj("GroundYBound").transform.position;
	}

	// The walking monsters of CharacterInfo (one template each, its body and sign as tk2d parts, walk clips), the
	// pooled holder EnemyManagerScript copies per family, and the run's managers' tuning.
	static void BuildMonsters()
	{
		foreach (string name in PlaySpecies(EnemyTypeEnum.WalkingEnemy))
		{
			string path = Prefabs + "Monsters/" + name;
			PlayClips(path, 1f, "walk", "walk_mirror").wrapMode = WrapMode.Loop;
			PlaySprite(path + "/" + name + "_body_carrier/" + name + "_body", name.Substring(4) + "_body", 0f, 0.75f, 1.5f);
			PlaySprite(path + "/" + name + "_sign_carrier/" + name + "_sign", "sign_" + name.Substring(4), 0f, 1.9f, 0.7f);
			Obj("UserScript").GetComponent<UserScript>().monomonPrefabsList.Add(Obj(path));
		}
		EnemyPrefabScript holder = Obj(Prefabs + "EnemyPrefab", typeof(EnemyPrefabScript)).GetComponent<EnemyPrefabScript>();
		Obj(Prefabs + "EnemyPrefab/ScorePoint", typeof(MeshRenderer), typeof(tk2dTextMesh)).transform.localPosition = new Vector3(0f, 3f, 0f);
		EnemyManagerScript enemies = Obj("EnemyManagerScript").GetComponent<EnemyManagerScript>();
		enemies.enemyPrefab = PlayPrefab(enemies.enemyPrefab, holder.gameObject);
		enemies.minDistanceFromBounds = 3;
		enemies.minDistanceFromCamera = 0.5f;
		enemies.maxCountInOneDirection = 2;
		Obj("EnemyCollector").GetComponent<EnemyCollector>().maxDistanceBetweenEnemies = 2.5f;
		ComboManager combo = Obj("ComboManager").GetComponent<ComboManager>();
		combo.comboTimerArray = new[] { 3f, 2.5f, 2f, 1.8f, 1.6f, 1.4f, 1.2f, 1f, 0.8f };
		combo.comboForCertainLifeSpark = 5;
		combo.RandAngleZLimit = 10f;
		// Three waves on a map, then its boss.
		Obj("StageManager").GetComponent<StageManager>().waveCountToChangeMap = 3;
		Obj("CharacterUnlockScript").GetComponent<CharacterUnlockScript>().unlockedMonomons = new System.Collections.Generic.List<string>();
		PlayerScript player = Obj("PlayerScript").GetComponent<PlayerScript>();
		player.defaultReviveSparkAmount = 100;
	}

	// Sparks, life sparks and bonus bubbles (pooled templates), the bonuses on the bonus manager and the frost's ice.
	static void BuildCollectables()
	{
		// The ground that catches falling stars and bubbles: a wide box on layer 10 (ArenaGround) under the walkers.
		GameObject ground = Obj("ArenaGround", typeof(BoxCollider));
		ground.layer = (int)LayerEnum.ArenaGround;
		ground.transform.position = Obj("GroundYBound").transform.position - new Vector3(0f, 1.1f, 0f);
		ground.GetComponent<BoxCollider>().size = new Vector3(100f, 1f, 20f);
		SparkScript spark = PlayCollectable<SparkScript>("Spark", "spark", 1f);
		spark.MinForce = new Vector3(-80f, 150f, 0f);
		spark.MaxForce = new Vector3(80f, 250f, 0f);
		spark.maxDistFromCenter = new Vector3(0.3f, 0.3f, 0f);
		spark.minDistFromCenter = -spark.maxDistFromCenter;
		spark.sparkZInterval = PlayNear(0.5f);
		SpawnSparkScript sparks = Obj("SpawnSparkScript").GetComponent<SpawnSparkScript>();
		sparks.SparkPrefab = PlayPrefab(sparks.SparkPrefab, spark.gameObject);
		sparks.maxSparkNumberOnScreen = 30;
		sparks.maxSpark = 3;
		sparks.sparkPossibility = 60;

		LifeSparkScript life = PlayCollectable<LifeSparkScript>("LifeSpark", "life_spark", 1f);
		life.MinForce = new Vector3(-60f, 200f, 0f);
		life.MaxForce = new Vector3(60f, 280f, 0f);
		life.sparkZInterval = PlayNear(0.6f);
		LifeSparkManagerScript lives = Obj("LifeSparkManagerScript").GetComponent<LifeSparkManagerScript>();
		lives.LifeSparkPrefab = PlayPrefab(lives.LifeSparkPrefab, life.gameObject);
		lives.maxLifeSparkCount = 3;
		lives.LifeSparkBasePossibility = 30f;
		lives.LifeSparkUpgradePossibility = 10f;
		lives.lifeSparkInterval = 10f;
		lives.lifeSparkTimeBonus = 5f;

		BonusBubbleScript bubble = PlayCollectable<BonusBubbleScript>("BonusBubble", "bubble", 1f);
		bubble.gameObject.AddComponent<MeshRenderer>();
		bubble.MinForce = new Vector3(-50f, 450f, 0f);
		bubble.MaxForce = new Vector3(50f, 520f, 0f);
		bubble.bonusBubbleZInterval = PlayNear(0.7f);
		// The bonus manager is the object Accessor.BonusManager finds by name.
		GameObject manager = Obj("BonusManagerScript", typeof(ExplosionBonus), typeof(FreezeBonus), typeof(MagnetoBonus), typeof(EnergizeBonus));
		manager.name = "BonusManager";
		BonusManagerScript bonuses = manager.GetComponent<BonusManagerScript>();
		bonuses.bubblePrefab = PlayPrefab(bonuses.bubblePrefab, bubble.gameObject);
		bonuses.maxBonusBubbleInGame = 3;
		bonuses.MaxBonusLevel = 5;
		bonuses.bonusPossibility = 30f;
		bonuses.bonusTimeInterval = 10f;
		PlaySprite("BonusManager/BlastEffect", "blast_effect", 0f, 0f, 10f);
		Obj("BonusManager/FreezeParent").transform.position = new Vector3(0f, Obj("GroundYBound").transform.position.y, PlayNear(0.2f));
		PlaySprite("BonusManager/FreezeParent/FreezeObjectLeft", "freeze_left");
		PlaySprite("BonusManager/FreezeParent/FreezeObjectRight", "freeze_right");
		FreezeBonus frost = manager.GetComponent<FreezeBonus>();
		frost.freezeObjectPrefab = PlaySprite(Prefabs + "FreezeObject", "freeze_middle").gameObject;
		frost.maxFreezeObjectCount = 20;
		frost.extraRadiusPerLevel = 2;
		frost.bonusBaseTime = frost.freezeTime = 5f;
		ExplosionBonus blast = manager.GetComponent<ExplosionBonus>();
		blast.extraRadiusPerLevel = 1f;
		MagnetoBonus magnet = manager.GetComponent<MagnetoBonus>();
		magnet.bonusBaseTime = 8f;
		magnet.extraTimePerLevel = 2f;
		EnergizeBonus energize = manager.GetComponent<EnergizeBonus>();
		energize.bonusBaseTime = 10f;
		energize.extraTimePerLevel = 2f;

		CollectableCollector collector = Obj("CollectableCollector").GetComponent<CollectableCollector>();
		collector.MinDampingChangePercentage = collector.MinScaleChangePercentage = 0.85f;
		collector.MaxDampingChangePercentage = collector.MaxScaleChangePercentage = 1.15f;
		BonusWaveScript bonusWave = Obj("BonusWaveScript").GetComponent<BonusWaveScript>();
		bonusWave.waveTime = 10f;
		bonusWave.spawnDelayTime = 0.3f;
	}

	// The companions under their manager (each with Idle/Attack clips, its sprites and the widest renderer), and the
	// flying obstacles' pooled holder with one template per obstacle of CharacterInfo.
	static void BuildCompanionsAndObstacles()
	{
		CompanionManager companions = Obj("CompanionManager").GetComponent<CompanionManager>();
		companions.companionBaseList = new System.Collections.Generic.List<CompanionBase>();
		foreach (var (name, type, kind) in new[] { ("Faerie", typeof(FaerieCompanion), CompanionTypeEnum.faerie),
			("Reaper", typeof(ReaperCompanion), CompanionTypeEnum.reaper), ("Collector", typeof(CollectorCompanion), CompanionTypeEnum.starhunter) })
		{
			string path = "CompanionManager/" + name;
			CompanionBase companion = (CompanionBase)Obj(path, type).GetComponent(type);
			companion.transform.position = new Vector3(0f, Obj("GroundYBound").transform.position.y + 3f, PlayNear(0.3f));
			companion.companionType = kind;
			companion.animation = PlayClips(path, 1f, "Idle", "Attack", "Idle_mirror", "Attack_mirror");
			companion.widestMeshRenderer = PlaySprite(path + "/c_" + name.ToLower() + "_body", "c_" + name.ToLower()).GetComponent<MeshRenderer>();
			companions.companionBaseList.Add(companion);
			// Each companion class declares its own tuning: flying height and speed, reach, and how often it strikes or collects.
			foreach (var (field, value) in new[] { ("distanceFromEnemies", 1f), ("distanceFromLum", 1f), ("defaultDistance", 5f), ("defaultDampTime", 0.5f),
				("minDampTime", 0.1f), ("maxDampTime", 1f), ("minAttackInterval", 2f), ("maxAttackInterval", 4f), ("maxDistanceFromEnemy", 12f),
				("maxCollectableDistanceFromLum", 8f), ("collectableDampTime", 0.2f), ("minCollectInterval", 1f), ("maxCollectInterval", 2f) })
			{
				type.GetField(field)?.SetValue(companion, value);
			}
		}
		Obj("CompanionManager/Faerie/c_faerie_arrow", typeof(LineRenderer), typeof(JumpLineScript));
		PlaySprite("CompanionManager/Faerie/c_faerie_arrow", "c_faerie_arrow");
		PlaySprite("CompanionManager/Faerie/explosioneffect", "explosioneffect").renderer.enabled = false;

		ObstaclePrefabScript obstacleHolder = Obj(Prefabs + "ObstaclePrefab", typeof(ObstaclePrefabScript)).GetComponent<ObstaclePrefabScript>();
		obstacleHolder.obstacleList = PlaySpecies(EnemyTypeEnum.Obstacle).Select(name =>
		{
			string path = Prefabs + "Obstacles/" + name;
			PlayClips(path, 1f, "walk", "walk_mirror");
			PlaySprite(path + "/" + name + "_body_carrier/" + name + "_body", name.Substring(4) + "_body", 0f, 0f, 1.2f);
			FlyingObstacleScript flying = Obj(path, typeof(FlyingObstacleScript)).GetComponent<FlyingObstacleScript>();
			flying.minSpeed = 2f;
			flying.maxSpeed = 4f;
			return flying.gameObject;
		}).ToArray();
		ObstacleManager obstacles = Obj("ObstacleManager").GetComponent<ObstacleManager>();
		obstacles.obstaclePrefab = PlayPrefab(obstacles.obstaclePrefab, obstacleHolder.gameObject);
		obstacles.maxObstacleInGame = 2;
		obstacles.delayTimeInterval = 10f;
		obstacles.oneLotteryInterval = 3f;
		obstacles.obstaclePossibility = 30f;
		obstacles.obstacleStartLevel = 2;
	}

	// The three bosses under their stage managers, the enterable eggs, and the alchemist circle.
	static void BuildBosses()
	{
		BossStageMainManager main = Obj("BossStageMainManager").GetComponent<BossStageMainManager>();
		// The camera frames the hero during a boss fight.
		main.CameraTargetTransform.parent = Obj("Character").transform;
		main.CameraTargetTransform.localPosition = Vector3.zero;
		main.bossStageToMaxDifficulty = 5;
		main.bossScriptList = new System.Collections.Generic.List<BossScript>();
		foreach (var (map, stage, boss, title) in new[] { ("c", typeof(CrawlerBossStageManager), typeof(CrawlerBossScript), "Great Crawler"),
			("m", typeof(MaskedBossStageManager), typeof(MaskedBossScript), "Masked Titan"), ("w", typeof(WingedBossStageManager), typeof(WingedBossScript), "Winged Fury") })
		{
			string path = "BossStageMainManager/" + stage.Name, bossPath = path + "/" + boss.Name, body = bossPath + "/mon_" + map + "boss";
			Obj(path, stage);
			// The boss: child 0 its body with the walk, attack and hit clips, (the crawler's attack as child 1,) its hit object.
			PlayClips(body, 1f, new[] { "walk", "idle", "postattack", "attack", "throwbubble", "rockattack", "falldown", "onground", "getup", "gethit",
				"eggattack", "idle_rock", "run_short", "run_back", "eggfly1", "eggfly2", "eggfly3", "attack1", "attack2", "attackmain", "beforeattack" }
				.SelectMany(c => new[] { "boss_" + c, "boss_" + c + "_mirror" }).ToArray());
			BossScript script = (BossScript)Obj(bossPath, boss).GetComponent(boss);
			script.BossName = title;
			script.health = 5;
			script.hitDuration = 0.5f;
			script.speed = 3f;
			script.minEnterableCount = 2;
			script.maxEnterableCount = 4;
			script.standDistanceFromTarget = 5f;
			script.minDelayBetweenAttacks = 2f;
			script.maxDelayBetweenAttacks = 4f;
			script.minDelayAfterHit = 1f;
			script.maxDelayAfterHit = 2f;
			script.minEnterableForce = new Vector3(-150f, 300f, 0f);
			script.maxEnterableForce = new Vector3(-80f, 400f, 0f);
			Obj(body + "/BossParticleObject").transform.localPosition = new Vector3(0f, 2f, 0f);
			PlaySprite(body + "/mon_" + map + "boss_body_carrier/mon_" + map + "boss_body", map + "boss_body", 0f, 1.5f, 3f);
			PlaySprite(body + "/mon_" + map + "boss_head_carrier/mon_" + map + "boss_head", map + "boss_head", 0f, 3.5f, 2f);
			Obj(map == "c" ? bossPath + "/BossAttack" : bossPath);
			Obj(bossPath + "/BossHitObject").transform.localPosition = new Vector3(-1.5f, 1.5f, 0f);
			main.bossScriptList.Add(script);
		}

		// Crawler: the mouth (an animator, the egg parent and hit place under it), the cheeks, and its attack's
		// lines (child 1 of the boss) ending with the trail.
		string crawler = "BossStageMainManager/CrawlerBossStageManager/CrawlerBossScript", cboss = crawler + "/mon_cboss";
		PlaySprite(cboss + "/mon_cboss_eyes_carrier/eyes/eye", "cboss_eye");
		PlaySprite(cboss + "/mon_cboss_eyes_carrier/eyes/face", "cboss_face", 0f, -0.5f);
		Obj(cboss + "/mon_cboss_eyes_carrier/eyes/face/mon_cboss_mouth", typeof(tk2dSpriteAnimator));
		PlaySprite(cboss + "/mon_cboss_eyes_carrier/eyes/face/mon_cboss_mouth", "cboss_mouth");
		Obj(cboss + "/mon_cboss_eyes_carrier/eyes/face/mon_cboss_mouth/EggParent");
		Obj(cboss + "/mon_cboss_eyes_carrier/eyes/face/mon_cboss_mouth/mon_hit_place");
		Obj(cboss + "/mon_cboss_eyes_carrier").transform.localPosition = new Vector3(0f, 3.5f, -0.1f);
		Obj(cboss + "/mon_cboss_cheeks", typeof(tk2dSpriteAnimator));
		PlaySprite(cboss + "/mon_cboss_cheeks", "cboss_cheeks", 0f, 3f);
		Obj(crawler + "/BossAttack", typeof(CrawlerBossAttackScript));
		for (int i = 0; i < 3; i++)
		{
			AttackObjectScript line = Obj(crawler + "/BossAttack/AttackLine" + i, typeof(LineRenderer), typeof(AttackObjectScript)).GetComponent<AttackObjectScript>();
			line.pointCount = 10;
			line.maxDiff = 0.5f;
			line.attackStep = 1;
			line.lineRendererRemoveStep = 1;
		}
		Obj(crawler + "/BossAttack/Trail", typeof(TrailRenderer));
		CrawlerBossScript crawlerBoss = Obj(crawler).GetComponent<CrawlerBossScript>();
		crawlerBoss.minEggDelay = 1f;
		crawlerBoss.maxEggDelay = 2f;
		crawlerBoss.minVoidCountInTurn = 1;
		crawlerBoss.maxVoidCountInTurn = 2;

		// Masked: its hit place, egg parent, upper body and mask, the collider on layer 20 with a body, the brick
		// crash points, and the falling rock: body, collider grandchild and pieces with body and sign sprites.
		string masked = "BossStageMainManager/MaskedBossStageManager/MaskedBossScript", mboss = masked + "/mon_mboss";
		Obj(mboss + "/mon_hit_place").transform.localPosition = new Vector3(0f, 2f, 0f);
		Obj(mboss + "/mon_mboss_eggParent").transform.localPosition = new Vector3(0f, 3f, 0f);
		PlaySprite(mboss + "/mon_mboss_body_carrier/mon_mboss_bodyupper", "mboss_bodyupper", 0f, 2.5f, 2f);
		PlaySprite(mboss + "/mon_mboss_body_carrier/mon_mboss_mask_carrier/mon_mboss_mask", "mboss_mask", 0f, 3.5f);
		GameObject mcollider = Obj(masked + "/BossRigidbodyPH/BossCollider", typeof(BoxCollider), typeof(Rigidbody));
		mcollider.layer = 20;
		mcollider.GetComponent<BoxCollider>().size = new Vector3(2f, 4f, 2f);
		mcollider.GetComponent<BoxCollider>().center = new Vector3(0f, 2f, 0f);
		mcollider.GetComponent<Rigidbody>().isKinematic = true;
		mcollider.GetComponent<Rigidbody>().useGravity = false;
		MaskedBossScript maskedBoss = Obj(masked).GetComponent<MaskedBossScript>();
		maskedBoss.BrickCrashLeftPH = Obj(masked + "/BrickCrashLeftPH").transform;
		maskedBoss.BrickCrashRightPH = Obj(masked + "/BrickCrashRightPH").transform;
		maskedBoss.minExtraTimeAfterHit = 1f;
		maskedBoss.maxExtraTimeAfterHit = 2f;
		maskedBoss.minDelayBeforeStandUp = 3f;
		maskedBoss.maxDelayBeforeStandUp = 4f;
		maskedBoss.minDistance = 3f;
		maskedBoss.maxDistance = 6f;
		maskedBoss.minJumpingRockForce = new Vector3(-100f, 350f, 0f);
		maskedBoss.maxJumpingRockForce = new Vector3(100f, 450f, 0f);
		maskedBoss.jumpingRockCount = 3;
		string rock = "BossStageMainManager/MaskedBossStageManager/FallingRock";
		Obj(rock, typeof(FallingRockScript));
		PlaySprite(rock + "/RockBody/rock", "falling_rock", 0f, 1f, 2f);
		GameObject rockCollider = Obj(rock + "/RockBody/RockCollider", typeof(BoxCollider), typeof(FallingRockColliderScript));
		rockCollider.GetComponent<BoxCollider>().isTrigger = true;
		rockCollider.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		rockCollider.GetComponent<FallingRockColliderScript>().rockParts = new System.Collections.Generic.List<GameObject> { rockCollider };
		for (int i = 0; i < 4; i++)
		{
			string piece = rock + "/RockBody/RockPiece" + i;
			Obj(piece, typeof(FallingRockPiece)).transform.localPosition = new Vector3(i * 1.2f - 1.8f, 0.5f, -0.1f);
			PlaySprite(piece + "/body", "rock_piece" + (i + 1), 0f, 0f, 0.8f);
			PlaySprite(piece + "/sign", "sign", 0f, 0.8f, 0.5f);
		}

		// Winged: its body carrier (head collider, egg parents), and the crystals under their manager.
		string winged = "BossStageMainManager/WingedBossStageManager/WingedBossScript", wbody = winged + "/mon_wboss/mon_wboss_body_carrier";
		// The head's collider breaks the crystals it dives on (layer 20, a kinematic body).
		GameObject head = Obj(wbody + "/mon_wboss_head_carrier", typeof(BoxCollider), typeof(Rigidbody));
		head.layer = 20;
		head.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		head.GetComponent<BoxCollider>().center = new Vector3(0f, 3.5f, 0f);
		head.GetComponent<Rigidbody>().isKinematic = true;
		head.GetComponent<Rigidbody>().useGravity = false;
		for (int i = 1; i <= 3; i++)
		{
			// Carried under the body, high enough to pass over the crystals' tops.
			Obj(wbody + "/egg" + i + "Parent").transform.localPosition = new Vector3((i - 2f) * 0.3f, 0f, 0f);
		}
		Obj(wbody).transform.localPosition = new Vector3(0f, 4f, 0f);
		Obj(winged + "/mon_wboss", typeof(WingedDive));
		WingedBossScript wingedBoss = Obj(winged).GetComponent<WingedBossScript>();
		wingedBoss.minSpeed = 2f;
		wingedBoss.maxSpeed = 4f;
		wingedBoss.egg1Delay = 0.5f;
		wingedBoss.egg2Delay = 1f;
		wingedBoss.egg3Delay = 1.5f;
		string crystals = "BossStageMainManager/WingedBossStageManager/CrystalManager";
		CrystalManagerScript crystalManager = Obj(crystals, typeof(CrystalManagerScript)).GetComponent<CrystalManagerScript>();
		crystalManager.distanceFromBounds = 2f;
		crystalManager.crystalCoolDownDuration = 1.5f;
		crystalManager.crystalKeepInsideDuration = 3f;
		crystalManager.crystalRiseTime = 1f;
		// Five crystals, as the manager's sprite order expects.
		for (int i = 0; i < 5; i++)
		{
			string crystal = crystals + "/Crystal" + i;
			CrystalScript script = Obj(crystal, typeof(CrystalScript), typeof(BoxCollider)).GetComponent<CrystalScript>();
			script.GetComponent<BoxCollider>().isTrigger = true;
			script.GetComponent<BoxCollider>().size = new Vector3(1.5f, 2f, 2f);
			script.GetComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
			script.crystalSprite = PlaySprite(crystal + "/crystal", "crystal1", 0f, 1f, 2f);
			Obj(crystal + "/crystal", typeof(CrystalShakeScript));
			PlaySprite(crystal + "/sign", "sign", 0f, 2.5f, 0.6f);
			CrystalLightScript light = Obj(crystal + "/LightCarrier/Light", typeof(MeshRenderer), typeof(CrystalLightScript)).GetComponent<CrystalLightScript>();
			light.renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { name = "crystal_light" };
			// The beam rises from the crystal through the sky the boss flies in.
			light.transform.localPosition = new Vector3(0f, 7f, 0f);
			light.transform.localScale = new Vector3(1.5f, 16f, 1f);
			light.attackSpeed = 1f;
			light.alphaSpeed = 2f;
		}

		// The eggs the bosses throw: the body sprite and the sign sprite, a body, a collider on layer 17.
		GameObject egg = Obj(Prefabs + "Egg", typeof(Rigidbody), typeof(SphereCollider), typeof(EnterableObjectScript));
		egg.layer = 17;
		PlaySprite(Prefabs + "Egg/body", "void1", 0f, 0f, 1f);
		PlaySprite(Prefabs + "Egg/sign", "sign", 0f, 0f, 0.5f);
		EnterableManagerScript eggs = Obj("EnterableManagerScript").GetComponent<EnterableManagerScript>();
		eggs.EggPrefab = PlayPrefab(eggs.EggPrefab, egg);
		eggs.maxEggOnScreen = 8;
		eggs.spriteCollection = Accessor.AtlasLoadManager.DenemeData;

		// The alchemist circle: the carrier with its clips, four gestures, four inner circles, the outer circle, the
		// left and right placeholders, the glow and the stars; the light attack under "LightCarrier".
		string circle = "AlchemistCircleScript/alchemist_circle";
		PlayClips(circle, 2f, "alchemist_anim", "alchemist_roundround");
		PlaySprite(circle + "/outer_circle", "alchemist_outer", 0f, 0f, 5f);
		PlaySprite(circle + "/SignGlow", "alchemist_glow");
		Obj(circle + "/ShinyStarsCircle", typeof(ParticleSystem));
		for (int side = 0; side < 2; side++)
		{
			float mirror = side == 0 ? -1f : 1f;
			Obj(circle + "/OuterCirclePlaceHolders/" + (side == 0 ? "Left" : "Right")).transform.localPosition = new Vector3(mirror * 0.5f, 0f, 0f);
			for (int i = 1; i <= 4; i++)
			{
				float angle = Mathf.PI * (0.5f - (i - 1) / 3f);
				Vector3 at = new Vector3(mirror * 2f * Mathf.Cos(angle), 2f * Mathf.Sin(angle), -0.1f);
				Obj(circle + "/GesturePlaceHolders/" + (side == 0 ? "Left" : "Right") + "/G" + i).transform.localPosition = at;
				Obj(circle + "/InnerCirclePlaceHolders/" + (side == 0 ? "Left" : "Right") + "/I" + i).transform.localPosition = at;
			}
		}
		for (int i = 1; i <= 4; i++)
		{
			PlaySprite(circle + "/Gesture" + i, "sign", 0f, 0f, 0.6f);
			PlaySprite(circle + "/inner_circle" + i, "alchemist_inner");
		}
		AlchemistAttackScript light2 = Obj("AlchemistCircleScript/LightCarrier/Light", typeof(MeshRenderer), typeof(AlchemistAttackScript)).GetComponent<AlchemistAttackScript>();
		light2.renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { name = "alchemist_light" };
		Obj(circle).transform.localPosition = new Vector3(0f, 1f, 0f);
		foreach (BossScript boss in main.bossScriptList)
		{
			boss.transform.position = new Vector3(0f, Obj("GroundYBound").transform.position.y, PlayNear(-0.5f));
		}
		AlchemistCircleScript alchemist = Obj("AlchemistCircleScript").GetComponent<AlchemistCircleScript>();
		alchemist.alphaSpeed = 2f;
		alchemist.preActivateTime = 1f;
	}

	// The winged boss's dive clip (boss_attack2 or its mirror), as its art does: the body carrier goes down from its flying
	// height and back up over the clip's time, lowest halfway, where the head (3.5 up on the carrier) meets the hero on
	// the ground; a stopped clip stands at its start.
	class WingedDive : MonoBehaviour
	{
		void Update()
		{
			float t = Mathf.Max(animation["boss_attack2"].normalizedTime, animation["boss_attack2_mirror"].normalizedTime);
			transform.FindChild("mon_wboss_body_carrier").localPosition = new Vector3(0f, 4f - 6.5f * Mathf.Sin(Mathf.PI * Mathf.Clamp01(t)), 0f);
		}
	}

	// The drawing hint the tutorial copies, and the bonus lesson on the tutorial manager.
	static void BuildTutorials()
	{
		TutorialManager tutorial = Obj("TutorialManager", typeof(BonusTutorial)).GetComponent<TutorialManager>();
		tutorial.DrawingTutorialObject = PlayPrefab(tutorial.DrawingTutorialObject, Obj(Prefabs + "DrawingTutorialObject", typeof(ShowDrawingScript), typeof(TrailRenderer)));
		PlaySprite(Prefabs + "DrawingTutorialObject/glow", "tutorial_glow", 0f, 0f, 0.5f);
		tutorial.drawingZ = PlayNear(1f, "UIFader");
		BonusTutorial bonus = tutorial.GetComponent<BonusTutorial>();
		bonus.collectBonusTime = 1.5f;
		// A bubble is thrown some 3 up from the hero, who stands about 8 below the camera's top: the lesson's swipe demo
		// starts once its bubble has risen past the middle of that throw (a missed one is thrown again the same way).
		bonus.bonusDistanceFromTop = 6.5f;
		bonus.enemyDistanceFromCharacter = 6f;
		bonus.distanceBetwenCharacters = 2f;
		bonus.enemyNumber = 3;
	}
}
