using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
	const string Current = " LastObjIds", Done = "UnlockedObjIds";

	static ObjectiveManager Missions
	{
		get { return Accessor.ObjectiveManagerScript; }
	}

	// Possesses a monster in reach whose sign is not the host's: the host dies, possessed by another or left when its
	// time runs out.
	static Enemy PossessNext()
	{
		Func<Enemy, bool> other = e => Accessor.CharacterScript._curParentEnemy == null || e.enemySign != Accessor.CharacterScript._curParentEnemy.enemySign;
		Assert.True(Engine.RunUntil(() => Accessor.EnemyCollector.enemiesInBounds.Any(other), 600));
		GestureTypeEnum sign = Accessor.EnemyCollector.enemiesInBounds.Last(other).enemySign;
		Play.Draw(sign);
		Assert.Equal(sign, Accessor.CharacterScript._curParentEnemy.enemySign);
		return Accessor.CharacterScript._curParentEnemy;
	}

	[Fact]
	public void KillingTheAskedNumberOfASpeciesCompletesItsMissionSavesItAndRaisesTheMultiplier()
	{
		// The first wave's monsters are the forest's: a mission for each of them.
		Play.StartRun(() => PlayerPrefs.SetString(Current, "Mon_Kills_5_mon_c1,Mon_Kills_5_mon_c2,Mon_Kills_5_mon_c3,"));
		tk2dTextMesh counter = Accessor.UIManagerScript.gameUIScript.objectiveCounterText;
		Assert.True(counter.renderer.enabled);
		Assert.Equal("0 / 5", counter.text);
		Assert.Equal(Missions.currentObjectives[0].description.ToUpper(), Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.ObjectiveNotification).GetComponent<UIElementTextMesh>().TextMeshes[0].text);
		int multiplier = Accessor.UserScript.multiplier;
		Enemy host = PossessNext();
		// Four kills of its species already made in this run.
		for (int i = 0; i < 4; i++)
		{
			Missions.CheckObjectives(ObjectiveCategoryEnum.Mon_Kills, host.enemyName);
		}
		Assert.Equal(multiplier, Accessor.UserScript.multiplier);
		string id = "Mon_Kills_5_" + host.enemyName;
		PossessNext();
		Assert.Equal("5 / 5", counter.text);
		Assert.Contains(id + ",", PlayerPrefs.GetString(Done));
		Assert.DoesNotContain(id, PlayerPrefs.GetString(Current));
		Assert.Equal(2, Missions.currentObjectives.Count(o => o.category == ObjectiveCategoryEnum.Mon_Kills));
		Assert.Equal(multiplier + 1, Accessor.UserScript.multiplier);
		Assert.True(Accessor.SoundManagerScript.objectiveCompletedAudioSource.isPlaying);
		// The run's end, the revive declined by a tap beside it, picks a new mission for the emptied place.
		Accessor.PlayerScript.remainingLifeTime = 0.5f;
		Assert.True(Engine.RunUntil(() => Accessor.StageManagerScript.canRevive, 300));
		Play.Tap(new Vector2(10f, 10f));
		Assert.Equal(3, Missions.currentObjectives.Count(o => o.category != ObjectiveCategoryEnum.Null && o.id != id));
		Assert.Equal(3, PlayerPrefs.GetString(Current).Split(',').Count(s => s != "" && s != id));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AKillMissionDoneForASpeciesOffersItsNextTargetButNoneWhileOneForItIsCurrent()
	{
		Play.ToMainMenu(() => PlayerPrefs.SetString(Current, "Mon_Kills_5_mon_c2,Make_X_Combos_1_ultra,Use_X_Bonuses_1,"));
		MonKillObjectives kills = new MonKillObjectives();
		List<ObjectiveInfo> all = kills.InitObjectives(5, "OBJ_MON_KILLS").Concat(kills.InitObjectives(10, "OBJ_MON_KILLS")).ToList();
		// Five kills of the first species done; five of the second current.
		kills.InitNewGame(all.Where(o => o.id != "Mon_Kills_5_mon_c1" && o.id != "Mon_Kills_5_mon_c2").ToList());
		Assert.Contains(kills.availableMonKillObjectivesList, o => o.id == "Mon_Kills_10_mon_c1");
		Assert.DoesNotContain(kills.availableMonKillObjectivesList, o => o.enemyName == EnemyNameEnum.mon_c2);
	}

	[Fact]
	public void AComboMissionCompletesWhenItsComboEnds()
	{
		Play.StartRun(() => PlayerPrefs.SetString(Current, "Make_X_Combos_1_ultra,"));
		PossessNext();
		// Three more possessions in a row: the fourth makes the combo "ultra", which ends when the host is left.
		for (int i = 0; i < 3; i++)
		{
			Accessor.ComboManagerScript.ContinueCombo();
		}
		Assert.False(Missions.isObjectiveCompleted);
		Assert.True(Engine.RunUntil(() => Missions.isObjectiveCompleted, 120));
		Assert.Contains("Make_X_Combos_1_ultra,", PlayerPrefs.GetString(Done));
		Assert.Equal(2, Accessor.UserScript.multiplier);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ABonusMissionCompletesWhenABonusIsUsed()
	{
		Play.StartRun(() =>
		{
			PlayerPrefs.SetString(Current, "Use_X_Bonuses_1,");
			PlayerPrefs.SetInt("bonus_pack", 1);
		});
		Assert.Contains(Missions.currentObjectives, o => o.id == "Use_X_Bonuses_1");
		// A bonus bubble dropped by the hero, swiped to it.
		Accessor.BonusManagerScript.SpawnNewBonus(BonusTypeEnum.blast, Accessor.Character.transform.position, false, Vector3.zero, Vector3.zero);
		Camera camera = Accessor.SceneManagerScript.MainCamera;
		Transform bubble = Accessor.BonusManagerScript.ActiveBonusBubbleScript.Single().transform, hero = Accessor.CharacterGenericScript.lumBodyRenderer.transform;
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Moved, TouchPhase.Moved })
		{
			Play.Touch(camera.WorldToScreenPoint(bubble.position), phase);
			Engine.Step();
		}
		Play.Touch(camera.WorldToScreenPoint(hero.position), TouchPhase.Moved);
		Engine.Step(10);
		Play.Touch(camera.WorldToScreenPoint(hero.position), TouchPhase.Ended);
		Engine.Step();
		Assert.True(Missions.isObjectiveCompleted);
		Assert.Contains("Use_X_Bonuses_1,", PlayerPrefs.GetString(Done));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASkipBoughtInTheShopCountsTheFirstMissionCompleted()
	{
		Play.ToMainMenu(() => PlayerPrefs.SetInt("Sparks", 2000));
		Play.OpenFromMenu(UIElementEnum.ButtonShoppeMainMenu, SceneEnum.ShopScene);
		Play.Tap(UIElementEnum.PowerUpsButton);
		string first = Missions.currentObjectives[0].id;
		StoreItem skip = Accessor.StoreScript.storeItemList.First(item => item.ItemInfo.Title == "skip_objective");
		Play.Tap(Accessor.SceneManagerScript.MainCamera, skip.payButtonScript.gameObject);
		Assert.Equal(2000 - (int)skip.payButtonScript.Price, PlayerPrefs.GetInt("Sparks"));
		Assert.Contains(first + ",", PlayerPrefs.GetString(Done));
		Assert.Equal(2, Accessor.UserScript.multiplier);
		Assert.Equal(3, Missions.currentObjectives.Count(o => o.category != ObjectiveCategoryEnum.Null && o.id != first));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ASpeciesKillAchievementUnlocksAtItsCountNotBeforeAndStaysUnlockedAfterARestart()
	{
		// 48 kills of every species saved, two short of the achievement's 50.
		Play.StartRun(() =>
		{
			foreach (EnemyNameEnum species in Enum.GetValues(typeof(EnemyNameEnum)))
			{
				PlayerPrefs.SetInt(species + "mon_kill", 48);
			}
		});
		Assert.Equal(50, Accessor.AchievementsManagerScript.monKillTarget);
		for (int i = 0; i < 8 && !Engine.Logs.Any(l => l.Contains("Achievement unlocked: ")); i++)
		{
			PossessNext();
		}
		// The first species killed twice is the one unlocked, once, and reported to the platform's service.
		EnemyNameEnum twice = Accessor.PlayerScript.EnemyKillCount.Single(pair => pair.Value == 2).Key;
		string name = TypeIdentifier.GetDisplayEnemyName(twice);
		Assert.Equal(new[] { "Achievement unlocked: " + name }, Engine.Logs.Where(l => l.Contains("Achievement unlocked: ")));
		Assert.Single(Engine.Logs, l => l.Contains("achievement " + name + " not reported"));
		// Home from the pause saves; a new start of the game keeps it unlocked.
		Play.Tap(UIElementEnum.ButtonPause);
		Play.Tap(UIElementEnum.ButtonHome);
		Play.NewStart(keepSavedData: true);
		Play.Load(2);
		Assert.True(Engine.RunUntil(() => Application.loadedLevel == 4, 100));
		Assert.Equal(50, PlayerPrefs.GetInt(twice + "mon_kill"));
		Accessor.AchievementsManagerScript.CheckAchievements(AchievementCategoryEnum.Mon_Kills, new KeyValuePair<EnemyNameEnum, int>(twice, 1));
		Assert.DoesNotContain(Engine.Logs, l => l.Contains("Achievement unlocked: "));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFamilyOwnedWholeTheTotalKillsAndAStreakUnlockTheirAchievementsOnceNotAgainAfterARestart()
	{
		// Saved: all Forest species but the last owned (it comes at 200 kills), 99 kills of the first total.
		Play.StartRun(() =>
		{
			PlayerPrefs.SetInt("TotalKillCount1", 199);
			PlayerPrefs.SetInt("total_kill100", 99);
		});
		// One kill: the host left for another.
		PossessNext();
		PossessNext();
		List<EnemyNameEnum> streak = new List<EnemyNameEnum> { EnemyNameEnum.mon_c1, EnemyNameEnum.mon_c1, EnemyNameEnum.mon_c1 };
		Accessor.AchievementsManagerScript.CheckAchievements(AchievementCategoryEnum.Same_Kills, streak);
		string[] ids = { "ACHIEVEMENT_ID_FAMILY_UNLOCK_CRAWLER", "ACHIEVEMENT_ID_TOTAL_KILL_100", "ACHIEVEMENT_ID_SAME_KILL_3" };
		Assert.Equal(ids.Select(id => "Achievement unlocked: " + id).OrderBy(l => l), Engine.Logs.Where(l => l.Contains("Achievement unlocked: ")).OrderBy(l => l));
		Assert.All(ids, id => Assert.Single(Engine.Logs, l => l.Contains("achievement " + id + " not reported")));
		// Home from the pause saves; after a new start none unlocks again.
		Play.Tap(UIElementEnum.ButtonPause);
		Play.Tap(UIElementEnum.ButtonHome);
		Play.NewStart(keepSavedData: true);
		Play.Load(2);
		Assert.True(Engine.RunUntil(() => Application.loadedLevel == 4, 100));
		Accessor.AchievementsManagerScript.CheckAchievements(AchievementCategoryEnum.Family_Unlock);
		Accessor.AchievementsManagerScript.CheckAchievements(AchievementCategoryEnum.Total_Kills);
		Accessor.AchievementsManagerScript.CheckAchievements(AchievementCategoryEnum.Same_Kills, streak);
		Assert.DoesNotContain(Engine.Logs, l => l.Contains("Achievement unlocked: "));
		Assert.Empty(Engine.Errors);
	}
}
