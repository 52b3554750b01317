/*
 * Scripted touches and frame steps drive a running game to check how things are collected: sparks,
 * life sparks, bonus bubbles and their effects, companions and flying obstacles. Each test starts
 * a run with Play.StartRun. Its first callback writes saved PlayerPrefs such as upgrade levels,
 * and the optional second one tunes fields on the game's managers. Swipe, TapOn and
 * PossessAMonsterUntilItDies all advance time through Engine.Step, so their frame counts set how
 * far falling or flying items move between touches. Every test reads results through Accessor and
 * ends by checking that Engine.Errors stayed empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CollectTests
{
	// A finger put on the first item and dragged over the others, following each for a few frames where it is at that
	// moment, then to the hero, held there a moment.
	static void Swipe(IEnumerable<Component> items)
	{
		// The camera turns each target's current world position into a screen point on every
		// frame, because the targets keep moving while the finger follows them.
		Camera camera = Accessor.SceneManagerScript.MainCamera;
		// Only the very first touch is Began and every later one is Moved, so the whole path reads
		// as one unbroken stroke.
		TouchPhase phase = TouchPhase.Began;
		// The hero is appended last so the stroke always ends on him. Callers pass a ToList copy
		// because collecting empties the live list while this loop is still enumerating.
		foreach (Transform target in items.Select(i => i.transform).Append(Accessor.CharacterGenericScript.lumBodyRenderer.transform))
		{
			// Four frames per target, each re-reading target.position, so the finger keeps up with
			// an item that is still falling.
			for (int k = 0; k < 4; k++)
			{
				Play.Touch(camera.WorldToScreenPoint(target.position), phase);
				phase = TouchPhase.Moved;
				Engine.Step();
			}
		}
		// The finger rests on the hero for ten frames before lifting; Ended is sent at his
		// position at that moment.
		Engine.Step(10);
		Play.Touch(camera.WorldToScreenPoint(Accessor.CharacterGenericScript.lumBodyRenderer.transform.position), TouchPhase.Ended);
		Engine.Step();
	}

	// A finger's tap on a flying item, aimed where it will be when the frame runs, then a few frames for it to reach the hero.
	static void TapOn(Component item)
	{
		// Position plus velocity times deltaTime is where the item will be after one frame. For
		// example, a velocity of (0, -3) at a deltaTime of 1/30 moves the aim 0.1 units down.
		Vector2 at = Accessor.SceneManagerScript.MainCamera.WorldToScreenPoint(item.transform.position + item.rigidbody.velocity * Time.deltaTime);
		// Began and then Ended at the same point, one frame apart, make a tap rather than a
		// stroke.
		Play.Touch(at, TouchPhase.Began);
		Engine.Step();
		Play.Touch(at, TouchPhase.Ended);
		// Ten frames for the tapped item to fly to the hero and take effect.
		Engine.Step(10);
	}

	// The monster drawn first is left when its get-out time runs out and dies there, dropping what it drops.
	static void PossessAMonsterUntilItDies()
	{
		// Waits up to 150 frames for a monster to be inside the bounds; the test fails if none
		// comes.
		Assert.True(Engine.RunUntil(() => Accessor.EnemyCollector.enemiesInBounds.Count > 0, 150));
		// The last monster in enemiesInBounds is the one whose sign gets drawn.
		Play.Draw(Accessor.EnemyCollector.enemiesInBounds.Last().enemySign);
		Assert.True(Accessor.CharacterScript.IsInEnemy);
		// Up to 300 frames for the hero to be out of the monster; after that the monster has died
		// and its drops exist.
		Assert.True(Engine.RunUntil(() => !Accessor.CharacterScript.IsInEnemy, 300));
		// Two more frames so the drops are registered in their managers' lists.
		Engine.Step(2);
	}

	[Fact]
	public void ASwipeAcrossAKilledMonstersSparksAddsOnePlusTheStarryLevelForEach()
	{
		// Starry level 1 makes each spark worth one extra. A sparkPossibility of 100 is set so
		// that the kill leaves sparks for the NotEmpty check.
		Play.StartRun(() => PlayerPrefs.SetInt("starry", 1), () => Accessor.SpawnSparkScript.sparkPossibility = 100);
		PossessAMonsterUntilItDies();
		// A snapshot is taken, since collecting removes sparks from activatedSparkList.
		List<SparkScript> sparks = Accessor.SpawnSparkScript.activatedSparkList.ToList();
		Assert.NotEmpty(sparks);
		// The count has to start at zero so the swipe alone explains the final amount.
		Assert.Equal(0, Accessor.PlayerScript.sparkAmount);
		Swipe(sparks);
		// Each spark gives 1 plus the starry level of 1, so 3 sparks would give 6.
		Assert.Equal(2 * sparks.Count, Accessor.PlayerScript.sparkAmount);
		Assert.Empty(Accessor.SpawnSparkScript.activatedSparkList);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OneSwipeChainsAtMostSixSparksPlusTheStarryLevel()
	{
		Play.StartRun(() => PlayerPrefs.SetInt("starry", 1));
		// Spawns a group of 8 sparks three units right of and above the hero. That is one more
		// than a chain can hold at starry level 1.
		Accessor.SpawnSparkScript.SpawnSpark(Accessor.Character.transform.position + new Vector3(3f, 3f, 0f), Vector3.zero, Vector3.zero, true, 8);
		// Two frames so the spawned sparks show up in activatedSparkList before the swipe copies
		// it.
		Engine.Step(2);
		Swipe(Accessor.SpawnSparkScript.activatedSparkList.ToList());
		// The chain is collected; the spark left out falls to the ground.
		Assert.True(Engine.RunUntil(() => Accessor.SpawnSparkScript.activatedSparkList.Count == 0, 90));
		// Seven chained sparks at 1 + 1 each give 14. The eighth, which falls, adds nothing.
		Assert.Equal(2 * 7, Accessor.PlayerScript.sparkAmount);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheTwinkleUpgradeArmsALifeSparkForTheNextKillAndCollectingItAddsLifeTime()
	{
		// No base chance: only the saved "twinkle" level can arm a life spark on the 1 s timer.
		Play.StartRun(() => PlayerPrefs.SetInt("twinkle", 3), () =>
		{
			LifeSparkManagerScript lives = Accessor.LifeSparkManagerScript;
			lives.lifeSparkInterval = 1f;
			// With the base chance at zero, any armed life spark can only come from the upgrade
			// chance applied to the saved level.
			lives.LifeSparkBasePossibility = 0f;
			lives.LifeSparkUpgradePossibility = 34f;
		});
		PossessAMonsterUntilItDies();
		// The single kill has to drop exactly one life spark.
		Assert.Single(Accessor.LifeSparkManagerScript.activeLifeSparkList);
		// The life time is fixed just before the swipe so the bonus can be measured from a known
		// value.
		Accessor.PlayerScript.remainingLifeTime = 4f;
		Swipe(Accessor.LifeSparkManagerScript.activeLifeSparkList.ToList());
		Assert.Empty(Accessor.LifeSparkManagerScript.activeLifeSparkList);
		Assert.Equal(1, Accessor.PlayerScript.lifeSparkAmount);
		// The swipe runs about 15 frames (4 on the spark, 10 resting, 1 to lift). The bound allows
		// up to a second of that drain: with a bonus b, the time must end above 3 + b.
		Assert.True(Accessor.PlayerScript.remainingLifeTime > 4f + Accessor.LifeSparkManagerScript.lifeSparkTimeBonus - 1f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AWonBonusRollDropsABubbleOnTheNextKillForAPlayerOwningBonuses()
	{
		// A saved bonus_pack level of 1 counts as the player owning bonuses; without it no bubble
		// is expected.
		Play.StartRun(() => PlayerPrefs.SetInt("bonus_pack", 1), () =>
		{
			// The roll is made certain to win, and it runs every second, so a candidate appears
			// within the 60-frame wait below.
			Accessor.BonusManagerScript.bonusPossibility = 100f;
			Accessor.BonusManagerScript.bonusTimeInterval = 1f;
		});
		Assert.True(Engine.RunUntil(() => Accessor.BonusManagerScript.candidateBonus != BonusTypeEnum.None, 60));
		// Winning the roll only arms the bubble; it does not appear until a monster dies.
		Assert.Empty(Accessor.BonusManagerScript.ActiveBonusBubbleScript);
		PossessAMonsterUntilItDies();
		// The one kill drops exactly one bubble.
		Assert.Single(Accessor.BonusManagerScript.ActiveBonusBubbleScript);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ABlastKillsTheMonstersInsideItsRadiusAndLeavesThoseOutside()
	{
		// Two saved packs; the final check shows that using the blast takes one away, leaving 1.
		Play.StartRun(() => PlayerPrefs.SetInt("bonus_pack", 2));
		float hero = Accessor.Character.transform.position.x;
		List<Enemy> enemies = Accessor.EnemyCollector.enemiesInBounds;
		// Inside: within 4.5 of the hero; outside: beyond 8 and walking towards him (Left is +x), so still on the ground.
		System.Func<Enemy, bool> isInside = e => Mathf.Abs(e.transform.position.x - hero) < 4.5f;
		System.Func<Enemy, bool> isOutside = e => Mathf.Abs(e.transform.position.x - hero) > 8f
			&& e.transform.position.x > hero == (e.direction == DirectionEnum.Right);
		// Up to 150 frames until at least one monster of each kind is present at the same time.
		Assert.True(Engine.RunUntil(() => enemies.Any(isInside) && enemies.Any(isOutside), 150));
		// Both groups are snapshotted before the blast, because enemiesInBounds changes as
		// monsters die.
		List<Enemy> inside = enemies.Where(isInside).ToList();
		List<Enemy> outside = enemies.Where(isOutside).ToList();
		// The bubble is spawned at the hero with zero velocity and force, so TapOn's aim lands on
		// its resting position.
		Accessor.BonusManagerScript.SpawnNewBonus(BonusTypeEnum.blast, Accessor.Character.transform.position, false, Vector3.zero, Vector3.zero);
		Engine.Step(3);
		// enemiesInGame is copied before the tap so the monsters the blast removes can be counted
		// afterwards.
		List<Enemy> before = Accessor.EnemyCollector.enemiesInGame.ToList();
		TapOn(Accessor.BonusManagerScript.ActiveBonusBubbleScript.Single());
		// Each monster the blast kills counts once.
		Assert.Equal(before.Count(e => !Accessor.EnemyCollector.enemiesInGame.Contains(e)), Accessor.PlayerScript.totalKilledEnemyList[0]);
		Assert.All(inside, e => Assert.DoesNotContain(e, Accessor.EnemyCollector.enemiesInGame));
		Assert.All(outside, e => Assert.Contains(e, Accessor.EnemyCollector.enemiesInGame));
		Assert.Equal(1, PlayerPrefs.GetInt("bonus_pack"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFrostStopsTheMonstersInItsAreaUntilItEnds()
	{
		Play.StartRun(() => PlayerPrefs.SetInt("bonus_pack", 1));
		// Fifteen seconds covers the whole test at about 30 frames a second: 150 + 30 + 160 + 15
		// is 355 frames at most, which is about 11.8 s.
		Accessor.PlayerScript.remainingLifeTime = 15f;
		FreezeBonus frost = Accessor.BonusManager.GetComponent<FreezeBonus>();
		Accessor.BonusManagerScript.SpawnNewBonus(BonusTypeEnum.frost, Accessor.Character.transform.position, false, Vector3.zero, Vector3.zero);
		Engine.Step(3);
		TapOn(Accessor.BonusManagerScript.ActiveBonusBubbleScript.Single());
		// While the frost runs, its component stays in activeBonusList; the list entry is matched
		// by reference.
		Assert.Contains(Accessor.BonusManagerScript.activeBonusList, b => b.bonus == frost);
		Assert.True(Engine.RunUntil(() => Accessor.EnemyCollector.enemiesInBounds.Any(e => e.isFrozen), 150));
		Enemy frozen = Accessor.EnemyCollector.enemiesInBounds.First(e => e.isFrozen);
		float x = frozen.transform.position.x;
		// A second of frost: a walker would have gone more than a unit.
		Engine.Step(30);
		Assert.True(frozen.isFrozen);
		// Frozen means moving less than 0.3 units over the 30 frames.
		Assert.True(Mathf.Abs(frozen.transform.position.x - x) < 0.3f);
		// Up to 160 frames for the frost to wear off on that same monster.
		Assert.True(Engine.RunUntil(() => !frozen.isFrozen, 160));
		Assert.DoesNotContain(Accessor.BonusManagerScript.activeBonusList, b => b.bonus == frost);
		x = frozen.transform.position.x;
		Engine.Step(15);
		// Half a second after thawing, the monster has to have moved more than 0.3 units, which
		// shows it walks again.
		Assert.True(Mathf.Abs(frozen.transform.position.x - x) > 0.3f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AMagnetPullsTheSparksInPlayToTheHero()
	{
		Play.StartRun(() => PlayerPrefs.SetInt("bonus_pack", 1));
		Accessor.BonusManagerScript.SpawnNewBonus(BonusTypeEnum.magnet, Accessor.Character.transform.position, false, Vector3.zero, Vector3.zero);
		Engine.Step(3);
		TapOn(Accessor.BonusManagerScript.ActiveBonusBubbleScript.Single());
		// The magnet is active as soon as its bubble is tapped.
		Assert.True(Accessor.CollectableMagnetScript.isActive);
		// Three sparks spawn four units right of and one above the hero. With no starry level each
		// is worth 1, so the expected total is 3.
		Accessor.SpawnSparkScript.SpawnSpark(Accessor.Character.transform.position + new Vector3(4f, 1f, 0f), Vector3.zero, Vector3.zero, true, 3);
		// No swipe is made: only the magnet can bring the amount to 3 within 60 frames.
		Assert.True(Engine.RunUntil(() => Accessor.PlayerScript.sparkAmount == 3, 60));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheChosenFaerieKillsAMonster()
	{
		Play.StartRun(() =>
		{
			// The companion needs both an owned level and being the chosen type.
			PlayerPrefs.SetInt("faerie", 1);
			PlayerPrefs.SetString("CompanionType", "faerie");
		});
		// Exactly one companion object may be active; Single throws otherwise.
		CompanionBase faerie = Accessor.CompanionManagerScript.companionBaseList.Single(c => c.gameObject.activeSelf);
		Assert.IsType<FaerieCompanion>(faerie);
		// The wait also ends on game over so the test does not hang; in that case the kill count
		// below fails instead.
		Assert.True(Engine.RunUntil(() => Accessor.PlayerScript.EnemyKillCount.Count > 0 || Accessor.GameStateScript.CurGameState == GameStateEnum.GameOver, 200));
		// Its strike kills the monster it aims at and the one beside it, each counted once.
		Assert.Equal(2, Accessor.PlayerScript.totalKilledEnemyList[0]);
		// It flies along with the hero.
		Assert.True(Mathf.Abs(faerie.transform.position.x - Accessor.Character.transform.position.x) < 10f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheChosenStarHunterGathersASpark()
	{
		Play.StartRun(() =>
		{
			PlayerPrefs.SetInt("starhunter", 1);
			PlayerPrefs.SetString("CompanionType", "starhunter");
		});
		// A spark kept in play near the hero.
		Assert.True(Engine.RunUntil(() =>
		{
			// A new spark is spawned whenever none is active, so there is always one for the
			// hunter while the wait runs.
			if (Accessor.SpawnSparkScript.activatedSparkList.Count == 0)
			{
				Accessor.SpawnSparkScript.SpawnSpark(Accessor.Character.transform.position + new Vector3(2f, 2f, 0f), Vector3.zero, Vector3.zero, true, 1);
			}
			return Accessor.PlayerScript.sparkAmount > 0;
		}, 150));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheStarHunterLeavesASparkThatFellBeforeItsStrike()
	{
		Play.StartRun(() =>
		{
			PlayerPrefs.SetInt("starhunter", 1);
			PlayerPrefs.SetString("CompanionType", "starhunter");
		});
		// A spark dropped a second into the run: the hunter goes for it, and it falls to the ground under the strike.
		Engine.Step(32);
		Accessor.SpawnSparkScript.SpawnSpark(Accessor.Character.transform.position + new Vector3(2f, 2f, 0f), Vector3.zero, Vector3.zero, true, 1);
		// Two seconds for the hunter's strike to miss and the spark to reach the ground.
		Engine.Step(60);
		Assert.Equal(0, Accessor.PlayerScript.sparkAmount);
		// The inactive pool is private, so it is read by reflection.
		var pool = (List<SparkScript>)typeof(SpawnSparkScript).GetField("deactivatedSparkList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Accessor.SpawnSparkScript);
		// A full pool means the spark was returned, neither collected nor still in play.
		Assert.Equal(Accessor.SpawnSparkScript.maxSparkNumberOnScreen, pool.Count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UnlockedObstaclesOfTheMapFlyAcrossTheScreen()
	{
		// Two obstacle names are saved as unlocked, separated by a comma.
		Play.StartRun(() => PlayerPrefs.SetString("UnlockedObstacles", "mon_c13,mon_m11"), () =>
		{
			ObstacleManager obstacles = Accessor.ObstacleManagerScript;
			obstacles.obstacleStartLevel = 1;
			obstacles.obstaclePossibility = 101;
			// The delay and the lottery interval share the value 0.5 s, so an obstacle is drawn
			// within the 60-frame wait.
			obstacles.delayTimeInterval = obstacles.oneLotteryInterval = 0.5f;
		});
		Assert.True(Engine.RunUntil(() => Accessor.ObstacleManagerScript.obstaclesInGame.Count > 0, 60));
		// The cast throws if the first obstacle is not a FlyingObstacleScript.
		FlyingObstacleScript flying = (FlyingObstacleScript)Accessor.ObstacleManagerScript.obstaclesInGame[0];
		Assert.Equal(ObstacleType.mon_c13, flying.GetObstacleType());
		Assert.True(flying.gameObject.activeInHierarchy);
		float x = flying.transform.position.x;
		Engine.Step(10);
		// Any change of x over ten frames counts as flying.
		Assert.NotEqual(x, flying.transform.position.x);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheThirtiethForestKillUnlocksTheForestObstacles()
	{
		// A saved 29 under TotalKillCount1 means the possessed monster's death is kill number 30.
		Play.StartRun(() => PlayerPrefs.SetInt("TotalKillCount1", 29));
		PossessAMonsterUntilItDies();
		Assert.Contains(ObstacleType.mon_c13, Accessor.UserScript.unlockedObstacles);
		Assert.Contains(ObstacleType.mon_c13, Accessor.ObstacleManagerScript.availableObstacles);
		// Only mon_c13 unlocks at this count; mon_m11 stays locked.
		Assert.DoesNotContain(ObstacleType.mon_m11, Accessor.UserScript.unlockedObstacles);
		Assert.Empty(Engine.Errors);
	}
}
