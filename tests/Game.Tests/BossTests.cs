using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The three boss fights, each played by drawing the signs it shows; the bonus stage and the next map.
/// </summary>
public class BossTests
{
	static BossStageMainManager Bosses
	{
		get { return Accessor.BossStageMainManagerScript; }
	}

	// A run on the map, its survival part cut short: the stage manager's next stage is the map's boss, until its first phase.
	static void StartBossStage(MapEnum map, Action scene = null)
	{
		Play.StartRun(() => PlayerPrefs.SetInt("CurMap", (int)map));
		scene?.Invoke();
		Accessor.StageManagerScript.waveCountToChangeMap = 1;
		Accessor.StageManagerScript.ProceedToNextStage();
		Assert.Equal(StageTypeEnum.BossStage, Accessor.StageManagerScript.curStageType);
		Assert.Equal(map, Bosses.curBoss.bossType);
		Assert.True(Engine.RunUntil(() => Bosses.curBossStagePhase != BossStagePhaseEnum.PrePhase, 600));
	}

	// Draws the signs the fight asks for until the stage moves on; the run must not end meanwhile.
	static void WinFight()
	{
		int frames = Time.frameCount;
		while (Accessor.StageManagerScript.curStageType == StageTypeEnum.BossStage)
		{
			Assert.NotEqual(GameStateEnum.GameOver, Accessor.GameStateScript.CurGameState);
			Assert.True(Time.frameCount - frames < 5000, "the fight goes on at " + Bosses.curBossStagePhase);
			GestureTypeEnum? sign = SignToDraw();
			if (sign != null)
			{
				Play.Draw(sign.Value);
			}
			else
			{
				Engine.Step(4);
			}
		}
	}

	// The sign shown on what the hero should get into now: an orb or jumping rock, the circle's next gesture, a piece of the
	// fallen rock, a crystal.
	static GestureTypeEnum? SignToDraw()
	{
		if (Accessor.GameStateScript.CurGameState != GameStateEnum.GameDuring)
		{
			return null;
		}
		switch (Bosses.curBossStagePhase)
		{
			case BossStagePhaseEnum.CrawlerPhase1:
			case BossStagePhaseEnum.MaskedPhase1:
				return Accessor.EnterableManagerScript.availableEnterablesToEnter.Select(e => (GestureTypeEnum?)e.gesture.gestureType).FirstOrDefault();
			case BossStagePhaseEnum.CrawlerPhase2:
				return Accessor.AlchemistCircleScript.curActiveGesture?.gestureType;
			case BossStagePhaseEnum.MaskedPhase2:
				return ((MaskedBossStageManager)Bosses.curBossStageManager).GetFallingRockScript().availablePiecesToEnter
					.Select(p => (GestureTypeEnum?)p.gesture.gestureType).FirstOrDefault();
			case BossStagePhaseEnum.WingedPhase1:
				return CrystalToEnter(((WingedBossStageManager)Bosses.curBossStageManager).GetCrystalManagerScript())?.gesture.gestureType;
		}
		return null;
	}

	// Into a crystal an egg is falling on (its beam bursts the egg); out of the hero's own one when an egg falls on it and its
	// beam is out; else, once the beam is out, into the crystal the boss is flying over, for the next beam to strike it.
	static CrystalScript CrystalToEnter(CrystalManagerScript crystals)
	{
		List<float> eggs = Accessor.EnterableManagerScript.activeEnterableList.Where(e => e.transform.parent == Accessor.EnterableManagerScript.transform)
			.Select(e => e.transform.position.x).ToList();
		Func<CrystalScript, bool> underEgg = c => eggs.Any(x => Mathf.Abs(x - c.transform.position.x) < 1.5f);
		float bossX = Bosses.curBoss.transform.position.x;
		CrystalScript nearBoss = crystals.availableCrystalList.OrderBy(c => Mathf.Abs(c.transform.position.x - bossX)).FirstOrDefault();
		Transform inside = Accessor.Character.transform.parent;
		CrystalScript mine = inside == null ? null : inside.GetComponent<CrystalScript>();
		if (mine == null)
		{
			return nearBoss;
		}
		bool firing = mine.transform.FindChild("LightCarrier").GetChild(0).GetComponent<CrystalLightScript>().isActive;
		CrystalScript rescue = crystals.availableCrystalList.FirstOrDefault(underEgg);
		if (rescue != null && !(firing && underEgg(mine)))
		{
			return rescue;
		}
		if (!firing && (underEgg(mine) || (nearBoss != null && Mathf.Abs(nearBoss.transform.position.x - bossX) < 2.5f)))
		{
			return nearBoss;
		}
		return null;
	}

	// The dead boss is gone, it stays unlocked, and the bonus stage follows.
	static void AssertBossBeaten(EnemyNameEnum boss)
	{
		Assert.Equal(StageTypeEnum.BonusStage, Accessor.StageManagerScript.curStageType);
		Assert.False(Bosses.curBoss.gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt(boss.ToString()));
		Assert.Equal(GameStateEnum.GameDuring, Accessor.GameStateScript.CurGameState);
	}

	[Fact]
	public void TheCrawlerFallsToTheAlchemistCirclesLightAfterItsOrbs()
	{
		StartBossStage(MapEnum.Forest);
		Assert.Equal(BossStagePhaseEnum.CrawlerPhase1, Bosses.curBossStagePhase);
		WinFight();
		AssertBossBeaten(EnemyNameEnum._mon_cboss);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheCrawlersLightningTakesTheHerosHealthAndEndsTheRun()
	{
		StartBossStage(MapEnum.Forest);
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameOver, 3000));
		Assert.Equal(GameOverReason.Boss, Accessor.StageManagerScript.GameOverReason);
		Assert.Equal(BossStagePhaseEnum.CrawlerPhase2, Bosses.curBossStagePhase);
		Assert.True(Bosses.curBossStageManager.isCharacterDied);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMaskedBossFallsToItsRocksThenTheBonusStageLeadsToTheNextMap()
	{
		StartBossStage(MapEnum.Cave);
		WinFight();
		AssertBossBeaten(EnemyNameEnum._mon_mboss);

		// Bonus sparks rain for the wave's time, then the next map's first wave comes with its own signs.
		float start = Time.time;
		Assert.True(Engine.RunUntil(() => Accessor.SpawnSparkScript.activatedSparkList.Count > 0, 30));
		Assert.True(Engine.RunUntil(() => Accessor.StageManagerScript.curStageType != StageTypeEnum.BonusStage, 600));
		Assert.Equal(StageTypeEnum.SurvivalStage, Accessor.StageManagerScript.curStageType);
		Assert.InRange(Time.time - start, Accessor.BonusWaveScript.waveTime, Accessor.BonusWaveScript.waveTime + 1f);
		Assert.Equal(MapEnum.Mountain, Accessor.MapManagerScript.curMap);
		Assert.Equal((int)MapEnum.Mountain, PlayerPrefs.GetInt("CurMap"));
		tk2dSprite layer = Accessor.LayerManagerScript.Layer1_1Sprite;
		Assert.Equal(layer.GetSpriteIdByName("M01_slice1"), layer.spriteId);
		Assert.True(Engine.RunUntil(() => Accessor.EnemyCollector.enemiesInGame.Count > 0, 600));
		Assert.All(Accessor.EnemyCollector.enemiesInGame, enemy => Assert.StartsWith("w", enemy.enemySign.ToString()));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMaskedBossCatchesAHeroLeftOnTheGroundAndARevivalResumesTheFight()
	{
		StartBossStage(MapEnum.Cave);
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameOver, 600));
		Assert.Equal(GameOverReason.Boss, Accessor.StageManagerScript.GameOverReason);
		Assert.Equal(BossStagePhaseEnum.MaskedPhase1, Bosses.curBossStagePhase);

		Accessor.UserScript.SetTotalSparkCount(500);
		Assert.True(Engine.RunUntil(() => Accessor.StageManagerScript.canRevive, 300));
		Play.Tap(UIElementEnum.ReviveContainter);
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring, 300));
		Assert.Equal(StageTypeEnum.BossStage, Accessor.StageManagerScript.curStageType);
		Assert.True(Bosses.curBoss.gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => Accessor.EnterableManagerScript.availableEnterablesToEnter.Count > 0, 300));
		Assert.Equal(BossStagePhaseEnum.MaskedPhase1, Bosses.curBossStagePhase);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheWingedBossFallsToTheCrystalsBeams()
	{
		StartBossStage(MapEnum.Mountain);
		WinFight();
		AssertBossBeaten(EnemyNameEnum._mon_wboss);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WithEveryCrystalBrokenTheWingedBossDivesOnTheHeroAndEndsTheRun()
	{
		// Nothing drawn: the eggs and dives break the crystals, then the boss dives on the hero.
		StartBossStage(MapEnum.Mountain);
		CrystalManagerScript crystals = ((WingedBossStageManager)Bosses.curBossStageManager).GetCrystalManagerScript();
		Assert.True(Engine.RunUntil(() => crystals.activeCrystalList.Count == 0, 1800));
		Assert.Equal(GameStateEnum.GameDuring, Accessor.GameStateScript.CurGameState);
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameOver, 600));
		Assert.Equal(GameOverReason.Boss, Accessor.StageManagerScript.GameOverReason);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEggBreakingTheCrystalHoldingTheHeroEndsTheRun()
	{
		// Crystals that fire once and then stay spent, so that their beams burst no more eggs.
		StartBossStage(MapEnum.Mountain, () => ((WingedBossStageManager)Bosses.GetBossStageManagerBaseScript(MapEnum.Mountain))
			.GetCrystalManagerScript().crystalCoolDownDuration = 100f);
		CrystalManagerScript crystals = ((WingedBossStageManager)Bosses.curBossStageManager).GetCrystalManagerScript();
		Assert.True(Engine.RunUntil(() => crystals.availableCrystalList.Count > 0, 300));
		CrystalScript crystal = crystals.availableCrystalList[0];
		Play.Draw(crystal.gesture.gestureType);
		Assert.Same(crystal.transform, Accessor.Character.transform.parent);
		Assert.True(Engine.RunUntil(() => !crystals.activeCrystalList.Contains(crystal), 1800));
		Assert.Equal(GameStateEnum.GameOver, Accessor.GameStateScript.CurGameState);
		Assert.Equal(GameOverReason.Boss, Accessor.StageManagerScript.GameOverReason);
		Assert.Empty(Engine.Errors);
	}
}
