using System;
using System.Linq;
using UnityEngine;

public static partial class GameLevel
{
	// The map: its layers, particles, sounds, the named points and bounds of the ground.
	//
	// The scripts' own conventions, which the layout keeps:
	// - x is "mirrored": DirectionEnum.Left walks toward +x, so every "Left" point (GroundLeftBound,
	//   CharacterSpawnLeft, SpawnPointsLeft, a layer's _LeftBound) has the larger x.
	// - Depth is laid out along the game camera's view, at a distance from it: the stage where the
	//   characters walk 10 units ahead, the scenery farther, the fade layers nearer. Scripts move
	//   objects "in front of" UIFader and UIGameOverShineCarrier by a few units along z, so those two
	//   stand far enough from the camera for that.
	static void BuildWorld()
	{
		WorldBuild.Build();
	}

	static class WorldBuild
	{
		// Half the ground's width: the map is wider than any view (a 19.5:9 view is under 22 units).
		const float GroundHalfSpan = 24f;
		// How far the stage is from the camera along its view.
		const float StageDistance = 10f;
		// How far outside the view the enemies' spawn lines stand.
		const float SpawnMargin = 1.5f;

		static Camera _camera;
		static float _halfHeight, _halfWidth, _camX, _camY, _stageZ, _away;
		static float _groundY;

		public static void Build()
		{
			GameObject cameraObject = Accessor.GameSceneMainCamera;
			_camera = cameraObject != null ? cameraObject.GetComponent<Camera>() : null;
			Vector3 camPos = _camera != null ? _camera.transform.position : new Vector3(0f, 0f, -StageDistance);
			Vector3 forward = _camera != null ? _camera.transform.forward : Vector3.forward;
			_away = forward.z < 0f ? -1f : 1f;
			_halfHeight = _camera != null && _camera.orthographic ? _camera.orthographicSize : 5f;
			_halfWidth = _halfHeight * (_camera != null ? _camera.aspect : (float)Screen.width / Screen.height);
			_camX = camPos.x;
			_camY = camPos.y;
			_stageZ = camPos.z + _away * StageDistance;
			// The feet of whoever walks nearest the camera: low in the view, above the ground strip.
			_groundY = _camY - 0.76f * _halfHeight;

			BuildPoints();
			BuildLayers();
			BuildLayerManager();
			BuildParticles();
			BuildSounds();
			BuildDrawingAndColors();
			BuildCameraHelpers();
			BuildFadeLayers();
		}

		// The z of a depth: k units beyond the stage, seen from the camera (negative is nearer).
		static float Z(float k)
		{
			return _stageZ + _away * k;
		}

		#region Points and bounds

		static void BuildPoints()
		{
			Place(Named("GroundLeftBound"), GroundHalfSpan, _groundY, Z(0f));
			Place(Named("GroundRightBound"), -GroundHalfSpan, _groundY, Z(0f));
			Place(Named("GroundYBound"), 0f, _groundY, Z(0f));

			// The character starts somewhere around the middle of the map.
			Place(Named("CharacterSpawnLeft"), 3f, _groundY, Z(0.5f));
			Place(Named("CharacterSpawnRight"), -3f, _groundY, Z(0.5f));

			// The enemies' spawn lines, just outside the view's edges; SpawnPointsScript keeps them there
			// as the camera moves. Each group carries its back and front point: a back point stands
			// farther and higher, and an enemy's height follows its depth between the two.
			float lineX = _halfWidth + SpawnMargin;
			SpawnGroup("SpawnPointsLeft", "SpawnPointLeftBack", "SpawnPointLeftFront", _camX + lineX);
			SpawnGroup("SpawnPointsRight", "SpawnPointRightBack", "SpawnPointRightFront", _camX - lineX);

			// Flying obstacles fly between these heights, in the upper half of the view.
			Place(Named("FlyingObstacleLeftTopSpawn"), _camX + lineX, _camY + 0.7f * _halfHeight, Z(1f));
			Place(Named("FlyingObstacleRightBottomSpawn"), _camX - lineX, _camY + 0.1f * _halfHeight, Z(1f));

			// Bonus sparks appear at this height, anywhere across the view.
			Place(Named("BonusSparkSpawnPoint"), _camX, _camY + 0.3f * _halfHeight, Z(0.5f));
			// The camera's target while a speech bubble ends the game; the game moves it.
			Place(Named("EndGameTarget"), _camX, _camY, Z(0f));
		}

		static void SpawnGroup(string groupName, string backName, string frontName, float x)
		{
			GameObject group = Named(groupName);
			Place(group, x, _groundY, Z(0f));
			GameObject back = Named(backName);
			GameObject front = Named(frontName);
			back.transform.parent = group.transform;
			front.transform.parent = group.transform;
			Place(back, x, _groundY + 0.8f, Z(2f));
			Place(front, x, _groundY, Z(0f));
		}

		#endregion

		#region Scenery layers

		static void BuildLayers()
		{
			// Layer1 is the foreground, Layer5 the far background (lit by the thunder). Each layer has
			// its own material, shared by its slices, which the tint and thunder write to.
			GameObject prefab1 = LayerPrefab(1, -1f);
			GameObject layer1 = Child(prefab1, "Layer1");
			Slices(layer1, "Layer1", 24f, 2.5f, _camY - 0.8f * _halfHeight);

			GameObject prefab2 = LayerPrefab(2, 4f);
			GameObject layer2 = Child(prefab2, "Layer2");
			Slices(layer2, "Layer2", 24f, 5f, _camY - 0.45f * _halfHeight);

			GameObject prefab3 = LayerPrefab(3, 10f);
			GameObject layer3 = Child(prefab3, "Layer3");
			tk2dSprite layer3Slice = Slices(layer3, "Layer3", 24f, 2f * _halfHeight, _camY);
			layer3Slice.gameObject.tag = "MapLayerSprite";

			GameObject prefab4 = LayerPrefab(4, 20f);
			tk2dSprite layer4 = LayerSprite(prefab4, "Layer4", 0f, 2f * GroundHalfSpan, 2f * _halfHeight, _camY, LayerMaterial("Layer4"));
			layer4.gameObject.tag = "MapLayerSprite";
			// The white bonus layers show only in the bonus stage.
			LayerSprite(prefab4, "Layer4_White", 0f, 2f * GroundHalfSpan, 2f * _halfHeight, _camY, LayerMaterial("Layer4_White")).renderer.enabled = false;

			GameObject prefab5 = LayerPrefab(5, 40f);
			tk2dSprite layer5 = LayerSprite(prefab5, "Layer5", 0f, 2f * GroundHalfSpan, 2f * _halfHeight, _camY, LayerMaterial("Layer5"));
			layer5.gameObject.tag = "MapLayerSprite";
			LayerSprite(prefab5, "Layer5_White", 0f, 2f * GroundHalfSpan, 2f * _halfHeight, _camY, LayerMaterial("Layer5_White")).renderer.enabled = false;
			LayerSprite(prefab5, "Layer5_White2", 0f, 2f * GroundHalfSpan, 2f * _halfHeight, _camY, LayerMaterial("Layer5_White2")).renderer.enabled = false;
			// The background slides with the camera (MoveLayerScript); its ends bound the camera's shake.
			Place(Child(prefab5, "_LeftBound"), GroundHalfSpan, _camY, Z(40f));
			Place(Child(prefab5, "_RightBound"), -GroundHalfSpan, _camY, Z(40f));
			AddIfMissing<MoveLayerScript>(prefab5);

			// The ground strip at the bottom of the view, behind the walkers.
			GameObject layers = Named("Layers");
			GameObject ground = Child(layers, "Ground");
			Place(ground, 0f, _camY, Z(2.5f));
			GameObject groundBottom = Child(ground, "GroundBottom", typeof(tk2dSlicedSprite));
			groundBottom.renderer.sharedMaterial = LayerMaterial("GroundBottom");
			tk2dSlicedSprite groundSprite = groundBottom.GetComponent<tk2dSlicedSprite>();
			// SD atlases have half the texels of HD ones, each twice as big: the ground keeps its size
			// once LayerManagerScript halves its dimensions for SD.
			foreach (string name in new[] { "GroundTexture_White", "GroundTexture" })
			{
				groundSprite.SetSprite(Collection("1_2", "SD", "Forest12SD"), name);
				groundSprite.GetCurrentSpriteDef().texelSize = new Vector2(0.02f, 0.02f);
				groundSprite.SetSprite(Collection("1_2", "HD", "Forest12"), name);
			}
			float groundTop = _groundY + 0.8f;
			float groundHeight = groundTop - (_camY - _halfHeight);
			groundSprite.dimensions = new Vector2(2f * GroundHalfSpan * 100f, groundHeight * 100f);
			Place(groundBottom, 0f, groundTop - groundHeight / 2f, Z(2.5f));

			// Forest creatures: map decor that DynamicObjectManager shows on the Forest map only.
			GameObject creatures = Child(layers, "ForestCreatures", typeof(DynamicObjectScript));
			creatures.tag = "DynamicObject";
			Place(creatures, 0f, _camY, Z(6f));
			float[] creatureX = { 14f, -2f, -17f };
			for (int i = 0; i < creatureX.Length; i++)
			{
				GameObject creature = Child(creatures, "ForestCreature_" + (i + 1), typeof(tk2dSprite));
				creature.tag = "ForestCreature";
				creature.renderer.sharedMaterial = LayerMaterial("ForestCreature");
				creature.GetComponent<tk2dSprite>().scale = new Vector3(1.5f, 1.5f, 1f);
				Place(creature, creatureX[i], _groundY + 1.5f + i * 0.4f, Z(6f));
			}
		}

		static GameObject LayerPrefab(int index, float depth)
		{
			GameObject prefab = Named("LayerPrefab_" + index);
			Place(prefab, 0f, 0f, Z(depth));
			return prefab;
		}

		// A layer of two slices side by side ("<layer>_1" on the +x half, "<layer>_2" on the other),
		// sharing one material; gives the first slice.
		static tk2dSprite Slices(GameObject layer, string layerName, float width, float height, float y)
		{
			Place(layer, 0f, y, layer.transform.parent.position.z);
			Material material = LayerMaterial(layerName);
			tk2dSprite first = LayerSprite(layer, layerName + "_1", width / 2f, width, height, y, material);
			LayerSprite(layer, layerName + "_2", -width / 2f, width, height, y, material);
			return first;
		}

		static tk2dSprite LayerSprite(GameObject parent, string name, float x, float width, float height, float y, Material material)
		{
			GameObject go = Child(parent, name, typeof(tk2dSprite));
			go.renderer.sharedMaterial = material;
			tk2dSprite sprite = go.GetComponent<tk2dSprite>();
			sprite.scale = new Vector3(width, height, 1f);
			Place(go, x, y, parent.transform.position.z);
			return sprite;
		}

		static Material LayerMaterial(string name)
		{
			return NewMaterial(name, "IxraRix/BlendVertexColorTintCG", Color.white);
		}

		// The map's sprite collections: the same assets that AtlasLoadManager loads and binds.
		static tk2dSpriteCollectionData Collection(string folder, string quality, string name)
		{
			return Resources.Load<tk2dSpriteCollectionData>("TextureAtlasses/Maps/" + folder + "/" + quality + "/Data/" + name);
		}

		#endregion

		#region LayerManagerScript

		static void BuildLayerManager()
		{
			LayerManagerScript layers = Script<LayerManagerScript>();
			layers.Forest12HD = Collection("1_2", "HD", "Forest12");
			layers.Forest34HD = Collection("3_4", "HD", "Forest34");
			layers.Forest5HD = Collection("5", "HD", "Forest5");
			layers.Forest12SD = Collection("1_2", "SD", "Forest12SD");
			layers.Forest34SD = Collection("3_4", "SD", "Forest34SD");
			layers.Forest5SD = Collection("5", "SD", "Forest5SD");

			// The white and transparent bonus materials are the atlas materials of the loading level's
			// AtlasLoadManager when it came before (it stays across loads), else new ones.
			AtlasLoadManager atlases = Accessor.AtlasLoadManager;
			layers.Layer5_White_Material = AtlasMaterial(atlases != null ? atlases.Forest12HDWhiteMaterial : null, "Forest12HDWhite");
			layers.Layer5_White_MaterialSD = AtlasMaterial(atlases != null ? atlases.Forest12SDWhiteMaterial : null, "Forest12SDWhite");
			layers.Layer5_Transparent_MaterialHD = AtlasMaterial(atlases != null ? atlases.Forest5HDTransMaterial : null, "Forest5HDTrans");
			layers.Layer5_Transparent_MaterialSD = AtlasMaterial(atlases != null ? atlases.Forest5SDTransMaterial : null, "Forest5SDTrans");
			layers.Layer5_Transparent_Material = layers.Layer5_Transparent_MaterialSD;

			// Thunder: the sky's tint runs between these (0-255) along the curve; the first flash is the
			// strongest, later ones take one of the two calmer curves.
			layers.thunderMinvalue = 70f;
			layers.thunderMaxValue = 255f;
			layers.thunderCurve = Curve(0f, 0f, 0.06f, 1f, 0.14f, 0.2f, 0.22f, 0.9f, 0.32f, 0.15f, 0.5f, 0f, 1f, 0f);
			layers.thunderStableCurve1 = Curve(0f, 0f, 0.1f, 0.7f, 0.22f, 0.05f, 0.3f, 0.4f, 0.45f, 0f, 1f, 0f);
			layers.thunderStableCurve2 = Curve(0f, 0f, 0.35f, 0f, 0.42f, 0.85f, 0.52f, 0.1f, 0.6f, 0.5f, 0.75f, 0f, 1f, 0f);
			layers.thunderStable = new AnimationCurve[2];
			layers.FadeTime = 0.6f;

			// The darkest tints (0-255) of the three tinted layers and of the camera's background as the
			// life time runs out; each curve goes from full light (0) to the darkest (1).
			layers.layer3MinTint = 110f;
			layers.layer4MinTint = 80f;
			layers.layer5MinTint = 60f;
			layers.cameraMinTint = 25f;
			layers.FrontCurve = Curve(0f, 1f, 1f, 0f);
			layers.MidCurve = Curve(0f, 1f, 1f, 0f);
			layers.BackCurve = Curve(0f, 1f, 1f, 0f);
			layers.CamCurve = Curve(0f, 1f, 1f, 0f);
			layers.TintStep = 0.05f;
		}

		static Material AtlasMaterial(Material atlasMaterial, string name)
		{
			return atlasMaterial ?? NewMaterial(name, "IxraRix/BlendVertexColorTintCG", Color.white);
		}

		// A curve through (time, value) pairs.
		static AnimationCurve Curve(params float[] timesAndValues)
		{
			Keyframe[] keys = new Keyframe[timesAndValues.Length / 2];
			for (int i = 0; i < keys.Length; i++)
			{
				keys[i] = new Keyframe(timesAndValues[2 * i], timesAndValues[2 * i + 1]);
			}
			return new AnimationCurve(keys);
		}

		#endregion

		#region Particles

		static void BuildParticles()
		{
			GameObject manager = Script<ParticleManager>().gameObject;

			// Bursts whose particle system is on the effect's first child.
			foreach (string name in new[] { "Mon_FX_Explode", "Mon_FX_Explode_Mid", "Lum_FX_Birth", "Lum_FX_Particles_Implode",
				"Lum_FX_Bonus_Explode", "Lum_FX_Death", "Companion_FX_Death", "particle_groundHit", "SmallStar_Explode", "BigStar_Explode" })
			{
				GameObject effect = Child(manager, name);
				Burst(Child(effect, name + "_Particles"), 1f);
			}

			// Effects whose particle system is on the named object itself.
			foreach (string name in new[] { "Boss_Hit", "HitToLum", "Egg_Explode", "Boss_GettingHit", "Boss_Die", "MaskedBoss_BrickCrash",
				"MaskedBoss_BrickCrash2", "RockfromGround1", "RockfromGround2", "RockfromGround3", "RockfromGround4", "CrystalsFromGround1",
				"CrystalsFromGround2", "CrystalsFromGround3", "CrystalsFromGround4", "CrystalsFromGround5", "CrawlerBossSpit",
				"CrawlerBubbleEnlarge", "Crystal_Crash", "Rock_Crash" })
			{
				Burst(Child(manager, name), name == "Boss_Die" ? 3f : 1.5f);
			}

			// The lum's ground hit: a burst with its flash (child 0) and the legacy cast emitter (child 1).
			GameObject groundHit = Child(manager, "LumGroundHitExplosion");
			Burst(groundHit, 1f);
			Burst(Child(groundHit, "LumGroundHitFlash"), 0.5f);
			GameObject cast = Child(groundHit, "Lum_CastParticles", typeof(ParticleEmitter));
			cast.GetComponent<ParticleEmitter>().emit = false;

			// Rain falls in front of the game camera wherever it looks: child 0 the splashes on the
			// ground, child 1 the drops from above the view.
			if (_camera != null)
			{
				Rain(_camera.gameObject, "HeavyRain_Particle", 400f, 80f);
				Rain(_camera.gameObject, "LightRain_Particle", 120f, 25f);
			}
		}

		static ParticleSystem Burst(GameObject go, float duration)
		{
			ParticleSystem system = AddIfMissing<ParticleSystem>(go);
			system.loop = false;
			system.duration = duration;
			system.emissionRate = 0f;
			return system;
		}

		static void Rain(GameObject cameraObject, string name, float rainRate, float bounceRate)
		{
			GameObject rain = Child(cameraObject, name);
			rain.transform.localPosition = new Vector3(0f, 0f, StageDistance - 4f);
			ParticleSystem bounce = AddIfMissing<ParticleSystem>(Child(rain, "Bounce"));
			bounce.transform.localPosition = new Vector3(0f, _groundY - _camY, 0f);
			bounce.emissionRate = bounceRate;
			ParticleSystem drops = AddIfMissing<ParticleSystem>(Child(rain, "Rain"));
			drops.transform.localPosition = new Vector3(0f, _halfHeight + 1f, 0f);
			drops.emissionRate = rainRate;
		}

		#endregion

		#region Sounds

		static void BuildSounds()
		{
			SoundManager sound = Script<SoundManager>();
			GameObject go = sound.gameObject;
			sound.fadeDuration = 1.5f;
			sound.fadeStartVolLevel = 0.3f;
			sound.maxLevelMusicLevel = 0.8f;

			// Music and loops.
			sound.mm_MainMenu_AudioSource = Source(go, sound.mm_MainMenu_AudioSource, "mm_MainMenu", 60f, true);
			sound.mm_Boss_Crawler_AudioSource = Source(go, sound.mm_Boss_Crawler_AudioSource, "mm_Boss_Crawler", 60f, true);
			sound.mm_Forest_Theme_AudioSource = Source(go, sound.mm_Forest_Theme_AudioSource, "mm_Forest_Theme", 90f, true);
			sound.mm_Cave_Theme_AudioSource = Source(go, sound.mm_Cave_Theme_AudioSource, "mm_Cave_Theme", 90f, true);
			sound.mm_Mountain_Theme_AudioSource = Source(go, sound.mm_Mountain_Theme_AudioSource, "mm_Mountain_Theme", 90f, true);
			sound.mm_bonustheme = Source(go, sound.mm_bonustheme, "mm_bonustheme", 30f, true);
			sound.rain_AudioSource = Source(go, sound.rain_AudioSource, "rain", 20f, true);
			sound.ShieldSound = Source(go, sound.ShieldSound, "Shield", 2f, true);
			sound.MagnetSound = Source(go, sound.MagnetSound, "Magnet", 2f, true);

			// One-shots.
			sound.mm_LumEnter_AudioSource = Source(go, sound.mm_LumEnter_AudioSource, "mm_LumEnter", 4f, false);
			sound.mm_LumAscent_AudioSource = Source(go, sound.mm_LumAscent_AudioSource, "mm_LumAscent", 2f, false);
			sound.mm_LumLightAttack_AudioSource = Source(go, sound.mm_LumLightAttack_AudioSource, "mm_LumLightAttack", 0.8f, false);
			sound.mm_LumRevive_AudioSource = Source(go, sound.mm_LumRevive_AudioSource, "mm_LumRevive", 1.5f, false);
			sound.mm_LumLose_AudioSource = Source(go, sound.mm_LumLose_AudioSource, "mm_LumLose", 2f, false);
			sound.objectiveCompletedAudioSource = Source(go, sound.objectiveCompletedAudioSource, "ObjectiveCompleted", 1.5f, false);
			sound.crawlerBossJumpSound = Source(go, sound.crawlerBossJumpSound, "CrawlerBossJump", 0.8f, false);
			sound.crawlerBossDieSound = Source(go, sound.crawlerBossDieSound, "CrawlerBossDie", 2.5f, false);
			sound.buttonClick_AudioSource = Source(go, sound.buttonClick_AudioSource, "ButtonClick", 0.2f, false);
			sound.purchase_AudioSource = Source(go, sound.purchase_AudioSource, "Purchase", 1f, false);
			sound.mm_screenShakeShort = Source(go, sound.mm_screenShakeShort, "mm_screenShakeShort", 0.7f, false);
			sound.mm_screenShakeLong = Source(go, sound.mm_screenShakeLong, "mm_screenShakeLong", 2.5f, false);
			sound.alchemistFailSound = Source(go, sound.alchemistFailSound, "AlchemistFail", 0.8f, false);
			sound.BlastSound = Source(go, sound.BlastSound, "Blast", 1.5f, false);
			sound.EnergizeSound = Source(go, sound.EnergizeSound, "Energize", 1.5f, false);
			sound.FreezeSound = Source(go, sound.FreezeSound, "Freeze", 1.5f, false);
			sound.SantaSound = Source(go, sound.SantaSound, "Santa", 2f, false);

			// Pools: one object with several sources, played by index.
			sound.mm_Swipe_Start = Pool(go, sound.mm_Swipe_Start, "mm_Swipe_Start", 0.3f, false, "swipe_start");
			sound.mm_Swipe_Loops = Pool(go, sound.mm_Swipe_Loops, "mm_Swipe_Loops", 1f, true, "swipe_loop_1", "swipe_loop_2", "swipe_loop_3");
			// Splodes and implodes share their indices, so both pools hold as many sources.
			string[] explosions = Enumerable.Range(1, 8).Select(i => i.ToString()).ToArray();
			sound.mm_Splode = Pool(go, sound.mm_Splode, "mm_Splode", 0.8f, false, explosions.Select(n => "splode_" + n).ToArray());
			sound.mm_Implode = Pool(go, sound.mm_Implode, "mm_Implode", 1.2f, false, explosions.Select(n => "implode_" + n).ToArray());
			sound.mm_StarCollect_Sound = Pool(go, sound.mm_StarCollect_Sound, "mm_StarCollect_Sound", 0.4f, false,
				Enumerable.Range(1, 5).Select(i => "star_" + i).ToArray());
			sound.eggSound = Pool(go, sound.eggSound, "eggSound", 0.6f, false, Enumerable.Range(1, 6).Select(i => "egg_" + i).ToArray());
			sound.crawlerBossGrowlSound = Pool(go, sound.crawlerBossGrowlSound, "crawlerBossGrowlSound", 2f, false, "growl_1", "growl_2", "growl_3");
			sound.crawlerBossAttackSound = Pool(go, sound.crawlerBossAttackSound, "crawlerBossAttackSound", 1f, false, "attack_1", "attack_2");
			sound.crawlerBossTakeDamageSound = Pool(go, sound.crawlerBossTakeDamageSound, "crawlerBossTakeDamageSound", 0.6f, false,
				"damage_1", "damage_2", "damage_3");
			sound.wingedBossGrowlSound = Pool(go, sound.wingedBossGrowlSound, "wingedBossGrowlSound", 2f, false, "winged_growl_1", "winged_growl_2");

			// The monsters' voices: PlayEnemySounds takes source (name - 1) of the crawlers', masked and
			// winged pools in turn, so the pools follow EnemyNameEnum from mon_c1 on: c1..c12, m1..m10,
			// then w1..w10 and the names appended after them, all on the last pool.
			string[] names = Enum.GetValues(typeof(EnemyNameEnum)).Cast<EnemyNameEnum>().Where(n => (int)n >= 1).OrderBy(n => (int)n)
				.Select(n => n.ToString()).ToArray();
			sound.mm_CrawlersSound = Pool(go, sound.mm_CrawlersSound, "mm_CrawlersSound", 1.5f, false, names.Take(12).ToArray());
			sound.mm_MaskedSound = Pool(go, sound.mm_MaskedSound, "mm_MaskedSound", 1.5f, false, names.Skip(12).Take(10).ToArray());
			sound.mm_WingedSound = Pool(go, sound.mm_WingedSound, "mm_WingedSound", 1.5f, false, names.Skip(22).ToArray());
		}

		static AudioSource Source(GameObject manager, AudioSource current, string clipName, float length, bool loop)
		{
			AudioSource source = current != null ? current : AddIfMissing<AudioSource>(Child(manager, clipName));
			Clip(source, clipName, length, loop);
			return source;
		}

		static GameObject Pool(GameObject manager, GameObject current, string name, float length, bool loop, params string[] clipNames)
		{
			GameObject pool = current != null ? current : Child(manager, name);
			AudioSource[] sources = pool.GetComponents<AudioSource>();
			for (int i = sources.Length; i < clipNames.Length; i++)
			{
				pool.AddComponent<AudioSource>();
			}
			sources = pool.GetComponents<AudioSource>();
			for (int i = 0; i < clipNames.Length; i++)
			{
				Clip(sources[i], clipNames[i], length, loop);
			}
			return pool;
		}

		static void Clip(AudioSource source, string name, float length, bool loop)
		{
			source.clip.name = name;
			source.clip.length = length;
			source.loop = loop;
		}

		#endregion

		#region Drawing trail and colours

		static void BuildDrawingAndColors()
		{
			// The trail of the finger drawing a sign is drawn by the UI camera, a little in front of it:
			// one slot per finger (5 on a touch screen), each a trail, a particle emitter and two glows.
			MoveDrawingObjectScript drawing = Script<MoveDrawingObjectScript>();
			Camera ui = UICamera();
			if (ui != null)
			{
				Vector3 uiForward = ui.transform.forward;
				drawing.transform.position = ui.transform.position + uiForward * 5f;
			}

			ColorManagerScript colors = Script<ColorManagerScript>();
			Material castLine = NewMaterial("ParticleCastLine", "Particles/Additive", Color.white);
			Material castParticle = NewMaterial("ParticleCast", "Particles/Additive", Color.white);
			colors.particleCastLineTexMaterials = new System.Collections.Generic.List<Material> { castLine };
			colors.particleCastTexMaterials = new System.Collections.Generic.List<Material> { castParticle };
			colors.spriteList = new System.Collections.Generic.List<tk2dSprite>();

			for (int i = 0; i < 5; i++)
			{
				GameObject slot = Child(drawing.gameObject, "DrawingSlot" + i, typeof(TrailRenderer), typeof(ParticleEmitter));
				TrailRenderer trail = slot.GetComponent<TrailRenderer>();
				trail.time = 0.35f;
				trail.sharedMaterial = castLine;
				slot.GetComponent<ParticleEmitter>().emit = false;
				GameObject glow = Child(slot, "touchGlow", typeof(tk2dSprite), typeof(FadeTouchGlowScript));
				glow.renderer.sharedMaterial = castParticle;
				GameObject inner = Child(slot, "touchGlowInner", typeof(tk2dSprite));
				inner.renderer.sharedMaterial = castParticle;
				colors.spriteList.Add(glow.GetComponent<tk2dSprite>());
				colors.spriteList.Add(inner.GetComponent<tk2dSprite>());
			}

			// The four colour themes of the shop: the trail's glow, the alchemist's particles and jump
			// line, and the cast textures.
			colors.blueColor = new Color(0.35f, 0.75f, 1f, 1f);
			colors.blueColorAlchemist = new Color(0.55f, 0.85f, 1f, 1f);
			colors.blueParticleCastLine = NewTexture("blueParticleCastLine");
			colors.blueParticleCast = NewTexture("blueParticleCast");
			colors.redColor = new Color(1f, 0.35f, 0.3f, 1f);
			colors.redColorAlchemist = new Color(1f, 0.55f, 0.45f, 1f);
			colors.redParticleCastLine = NewTexture("redParticleCastLine");
			colors.redParticleCast = NewTexture("redParticleCast");
			colors.greenColor = new Color(0.4f, 1f, 0.45f, 1f);
			colors.greenColorAlchemist = new Color(0.6f, 1f, 0.6f, 1f);
			colors.greenParticleCastLine = NewTexture("greenParticleCastLine");
			colors.greenParticleCast = NewTexture("greenParticleCast");
			colors.purpleColor = new Color(0.75f, 0.4f, 1f, 1f);
			colors.purpleColorAlchemist = new Color(0.85f, 0.6f, 1f, 1f);
			colors.purpleParticleCastLine = NewTexture("purpleParticleCastLine");
			colors.purpleParticleCast = NewTexture("purpleParticleCast");
			colors.defaultColor = colors.selectedColor = colors.blueColor;
			colors.defaultColorAlchemist = colors.selectedColorAlchemist = colors.blueColorAlchemist;
			colors.defaultParticleCastLine = colors.selectedParticleCastLine = colors.blueParticleCastLine;
			colors.defaultParticleCast = colors.selectedParticleCast = colors.blueParticleCast;

			// The line drawn as the character jumps from one monster to the next.
			JumpLineScript jumpLine = Script<JumpLineScript>();
			LineRenderer line = AddIfMissing<LineRenderer>(jumpLine.gameObject);
			line.sharedMaterial = NewMaterial("JumpLine", "Particles/Additive", Color.white);
			line.SetVertexCount(0);
			line.SetWidth(0.25f, 0.05f);
			jumpLine.DefaultStartColor = new Color(1f, 1f, 1f, 0.9f);
			jumpLine.DefaultEndColor = new Color(1f, 1f, 1f, 0.2f);
			jumpLine.FadeTime = 0.4f;
		}

		static Camera UICamera()
		{
			UICameraProperties properties = Script<UICameraProperties>(false);
			if (properties != null && properties.GetComponent<Camera>() != null)
			{
				return properties.GetComponent<Camera>();
			}
			Transform found = _root.transform.Find("UICamera");
			return found != null ? found.GetComponent<Camera>() : null;
		}

		#endregion

		#region Camera helpers

		static void BuildCameraHelpers()
		{
			// The main menu's camera target wanders along the ground at the stage's depth.
			MenuFollowTargetScript menuTarget = Script<MenuFollowTargetScript>();
			menuTarget.transform.position = new Vector3(_camX, _camY, _stageZ);
			menuTarget.dampTime = 1.2f;

			ShakerScript shaker = Script<ShakerScript>();
			shaker.ShakeFrequency = 0.03f;
			shaker.SmoothPosTime = 0.09f;

			// SpawnPointsScript puts the spawn lines at the camera's bounds (CalculateCameraFrustum's
			// _LeftBound, at the screen's left edge, and _RightBound) moved by this distance, left (+x)
			// for the left line and the other way for the right one: just outside the view on each side.
			SpawnPointsScript spawnPoints = Script<SpawnPointsScript>();
			spawnPoints.minDistFromCharacter = 4f;
			float screenLeftX = _camX - _halfWidth, screenRightX = _camX + _halfWidth;
			if (_camera != null)
			{
				screenLeftX = _camera.ScreenToWorldPoint(new Vector3(0f, 0f, StageDistance)).x;
				screenRightX = _camera.ScreenToWorldPoint(new Vector3(_camera.pixelWidth, 0f, StageDistance)).x;
			}
			spawnPoints.minDistFromCameraFrustumBounds = Mathf.Max(screenLeftX, screenRightX) + SpawnMargin - screenLeftX;
		}

		#endregion

		#region Fade layers

		static void BuildFadeLayers()
		{
			float width = 2f * GroundHalfSpan + 4f * _halfWidth, height = 4f * _halfHeight;

			// The dark layer between the game and the UI (UIManager raises it over the menu and the
			// pauses); the game brings chosen objects in front of it.
			GameObject fader = Named("UIFader");
			FadeQuad(fader, "UIFader", Color.black, width, height);
			Place(fader, 0f, _camY, Z(-3f));

			// The game over shine stands just in front of the fader; speakers come 0.2 in front of it.
			Place(Named("UIGameOverShineCarrier"), _camX, _camY, Z(-3.5f));

			// The white flash over everything as the bonus stage starts.
			GameObject white = Named("WhiteFadeLayer");
			FadeQuad(white, "WhiteFadeLayer", Color.white, width, height);
			Place(white, 0f, _camY, Z(-StageDistance + 1f));

			// Particles drifting in the background during a game; the game stage switches them on.
			GameObject background = Named("BG_ParticleSystem");
			ParticleSystem system = AddIfMissing<ParticleSystem>(background);
			system.emissionRate = 15f;
			Place(background, 0f, _camY, Z(15f));
			background.SetActive(false);
		}

		static void FadeQuad(GameObject go, string name, Color color, float width, float height)
		{
			Renderer renderer = go.renderer ?? go.AddComponent<MeshRenderer>();
			color.a = 0f;
			renderer.sharedMaterial = NewMaterial(name, "Unlit/Transparent Colored", color);
			renderer.enabled = false;
			go.transform.localScale = new Vector3(width, height, 1f);
		}

		#endregion

		#region Helpers

		// The script of the type that Accessor gives the game (the one BuildCore made), else a new one on
		// an object of its name.
		static T Script<T>(bool create = true) where T : Component
		{
			T found = Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>().FirstOrDefault();
			return found != null || !create ? found : Add<T>(typeof(T).Name);
		}

		// The object of that name that Accessor gives the game, wherever it stands, else a new one under
		// the root.
		static GameObject Named(string name)
		{
			GameObject found = Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.name == name);
			return found != null ? found : Obj(name);
		}

		// The child of that name, made as needed, with the components given.
		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			Transform found = parent.transform.Find(name);
			GameObject go;
			if (found != null)
			{
				go = found.gameObject;
			}
			else
			{
				go = new GameObject(name);
				go.transform.SetParent(parent.transform, false);
			}
			foreach (Type type in components.Where(t => go.GetComponent(t) == null))
			{
				go.AddComponent(type);
			}
			return go;
		}

		static T AddIfMissing<T>(GameObject go) where T : Component
		{
			T found = go.GetComponent<T>();
			return found != null ? found : go.AddComponent<T>();
		}

		static void Place(GameObject go, float x, float y, float z)
		{
			go.transform.position = new Vector3(x, y, z);
		}

		static Material NewMaterial(string name, string shader, Color color)
		{
			return new Material(Shader.Find(shader)) { name = name, color = color };
		}

		static Texture2D NewTexture(string name)
		{
			return new Texture2D(64, 64, TextureFormat.ARGB32, false) { name = name };
		}

		#endregion
	}
}
