/*
 * Checks the tutorial lessons in the order they run: drawing a sign, collecting stars, the bonus
 * bubble, and the mission sign, plus the separate first-fever lesson. StartFirstRun saves chosen
 * lessons as passed in PlayerPrefs before the menu loads, so a test can begin at a later lesson.
 * HintShown detects the drawing hint, Swipe drags a touch from a star or bubble to the hero, and
 * Message reads the tutorial text. Each test checks the lesson's text, the game state and the
 * saved pass flag.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// Play from the main menu on a start whose saved data holds the given lessons as passed.
	static void StartFirstRun(params string[] passed)
	{
		Play.ToMainMenu(() =>
		{
			foreach (string lesson in passed)
			{
				// Every listed lesson key is saved as 1. With no arguments the run starts at the
				// first lesson.
				PlayerPrefs.SetInt(lesson, 1);
			}
		});
		Play.OpenFromMenu(UIElementEnum.ButtonPlayMainMenu, SceneEnum.GameScene);
	}

	static bool HintShown()
	{
		// Any ShowDrawingScript under the tutorial manager counts as the hint being shown.
		return Accessor.TutorialManagerScript.GetComponentsInChildren<ShowDrawingScript>().Length > 0;
	}

	// A finger swiping from a star or bubble (where it is at each moment, until it is taken) to the hero.
	static void Swipe(Component collectable)
	{
		Camera camera = Accessor.SceneManagerScript.MainCamera;
		// The target is the center of the hero's body bounds, taken once before the swipe. from
		// starts at zero until the collectable's position is read.
		Vector3 to = camera.WorldToScreenPoint(Accessor.CharacterGenericScript.lumBodyRenderer.bounds.center), from = Vector3.zero;
		for (int i = 0; i <= 10; i++)
		{
			// Once the collectable is taken it turns inactive, and from keeps its last screen
			// point, so the remaining steps still head toward the hero.
			if (collectable.gameObject.activeSelf)
			{
				from = camera.WorldToScreenPoint(collectable.transform.position);
			}
			// At i = 5 the touch is halfway between the collectable and the hero. Only the first
			// touch is Began and the rest are Moved.
			Play.Touch(Vector3.Lerp(from, to, i / 10f), i == 0 ? TouchPhase.Began : TouchPhase.Moved);
			Engine.Step();
		}
		// The touch ends on the hero. The 30 frames let the collection be processed.
		Play.Touch(to, TouchPhase.Ended);
		Engine.Step(30);
	}

	static string Message()
	{
		UIElementTextMesh text = (UIElementTextMesh)Accessor.UIElementManagerScript.GetUIElement(UIElementEnum.TutorialText);
		// Null is returned while the text is hidden, so a comparison against it cannot pass on
		// stale text.
		return text.gameObject.activeSelf ? text.TextMeshes[0].text : null;
	}

	[Fact]
	public void AFirstRunShowsTheDrawingLessonAndDrawingTheSignPassesIt()
	{
		StartFirstRun();
		Assert.True(Engine.RunUntil(HintShown, 600));
		Assert.Equal(GameStateEnum.Tutorial, Accessor.GameStateScript.CurGameState);
		Enemy monster = Accessor.EnemyCollector.enemiesInGame.Single();
		// The lesson holds the only monster still while the hint is shown.
		Assert.Equal(0f, monster.moveSpeed);
		Assert.Equal("DRAW THE SIGN OF A MONSTER\nTO JUMP INTO IT", Message());

		Play.Draw(monster.enemySign);
		// Drawing the sign makes the monster the hero's parent enemy, meaning the hero jumped into
		// it.
		Assert.Same(monster, Accessor.CharacterScript._curParentEnemy);
		Assert.Equal(1, PlayerPrefs.GetInt("DrawingTutorialPassed"));
		// Passing the drawing lesson keeps the game in the tutorial state for the lessons that
		// follow.
		Assert.Equal(GameStateEnum.Tutorial, Accessor.GameStateScript.CurGameState);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheSignDrawnBeforeTheMonsterStopsAlsoPassesTheDrawingLesson()
	{
		StartFirstRun();
		Assert.True(Engine.RunUntil(() => Accessor.EnemyCollector.enemiesInBounds.Count > 0, 600));
		Enemy monster = Accessor.EnemyCollector.enemiesInBounds[0];
		// The sign is drawn while the monster is in bounds but before the hint appears, and this
		// must still pass the lesson.
		Assert.False(HintShown());
		Play.Draw(monster.enemySign);
		Assert.Same(monster, Accessor.CharacterScript._curParentEnemy);
		Assert.True(Engine.RunUntil(() => PlayerPrefs.GetInt("DrawingTutorialPassed") == 1, 300));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheStarLessonThrowsTheStarAgainUntilOneIsCollected()
	{
		StartFirstRun("DrawingTutorialPassed");
		Assert.True(Engine.RunUntil(() => Accessor.SpawnSparkScript.activatedSparkList.Count > 0 && HintShown(), 600));
		Assert.Equal("SWIPE ACROSS THE STARS\nTO COLLECT THEM", Message());
		// Missed stars are thrown again: the first ones fall away and as many new ones fly.
		SparkScript[] first = Accessor.SpawnSparkScript.activatedSparkList.ToArray();
		// Missed stars fall away and turn inactive, and as many new stars are thrown in their
		// place.
		Assert.True(Engine.RunUntil(() => first.All(star => !star.gameObject.activeSelf), 300));
		Assert.Equal(first.Length, Accessor.SpawnSparkScript.activatedSparkList.Count);
		Assert.False(Accessor.TutorialManagerScript.isCollectTutorialPassed);

		Swipe(Accessor.SpawnSparkScript.activatedSparkList[0]);
		Assert.True(Accessor.TutorialManagerScript.isCollectTutorialPassed);
		Assert.Equal(1, PlayerPrefs.GetInt("CollectTutorialPassed"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheBonusLessonGivesAnEnergizeBubbleOnAKillAndCollectingItPassesIt()
	{
		StartFirstRun("DrawingTutorialPassed", "CollectTutorialPassed");
		Assert.True(Engine.RunUntil(() => Message() == "SWIPE THE BONUS BUBBLE\nTO USE ITS POWER", 600));
		// Killing the monster in bounds is what drops the bonus bubble.
		Play.Draw(Accessor.EnemyCollector.enemiesInBounds[0].enemySign);
		Assert.True(Engine.RunUntil(() => Accessor.BonusManagerScript.ActiveBonusBubbleScript.Count > 0 && HintShown(), 300));
		BonusBubbleScript bubble = Accessor.BonusManagerScript.ActiveBonusBubbleScript.Single();
		Assert.Equal(BonusTypeEnum.energize, bubble.bonus.bonusType);

		Swipe(bubble);
		// One collected bubble counts as one bonus.
		Assert.Equal(1, Accessor.PlayerScript.bonusAmount);
		Assert.True(Engine.RunUntil(() => PlayerPrefs.GetInt("BonusTutorialPassed") == 1, 200));
		Assert.True(Engine.RunUntil(() => Message() == "DRAW THIS SIGN\nTO FINISH YOUR FIRST MISSION", 100));

		// Drawn once the monsters walking past the hero have gone by, the sign ends the lessons in play, with every
		// monster walking (those the lesson stopped too) and the hero alive.
		Engine.Step(60);
		Play.Draw(GestureTypeEnum.tutorial);
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring, 100));
		// 30 more frames pass to confirm the state stays in play and does not fall back to the
		// tutorial.
		Engine.Step(30);
		Assert.Equal(GameStateEnum.GameDuring, Accessor.GameStateScript.CurGameState);
		Assert.All(Accessor.EnemyCollector.enemiesInGame, monster => Assert.True(monster.moveSpeed > 0f));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEnergizeBubbleGivesBackLifeTime()
	{
		Play.StartRun();
		// The life is set to 20 so that the bonus gain can be measured.
		Accessor.PlayerScript.remainingLifeTime = 20f;
		Accessor.BonusManagerScript.SpawnNewBonus(BonusTypeEnum.energize, Accessor.Character.transform.position, false, Vector3.zero, Vector3.zero);
		BonusBubbleScript bubble = Accessor.BonusManagerScript.ActiveBonusBubbleScript.Single();
		// The swipe waits until the bubble has stopped rising, for at most 60 frames.
		Assert.True(Engine.RunUntil(() => bubble.rigidbody.velocity.y <= 0f, 60));
		float life = Accessor.PlayerScript.remainingLifeTime;
		Swipe(bubble);
		Assert.Equal(1, Accessor.PlayerScript.bonusAmount);
		// The gain must be between 8 and 10. With a life of 19.5 before the swipe, the result must
		// fall between 27.5 and 29.5, which leaves room for the frames the swipe takes.
		Assert.InRange(Accessor.PlayerScript.remainingLifeTime, life + 8f, life + 10f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheMissionSignEndsTheLessonsAndASecondStartGoesStraightToPlay()
	{
		StartFirstRun("DrawingTutorialPassed", "CollectTutorialPassed", "BonusTutorialPassed");
		Assert.True(Engine.RunUntil(HintShown, 300));
		Assert.Equal(GameStateEnum.Tutorial, Accessor.GameStateScript.CurGameState);
		Play.Draw(GestureTypeEnum.tutorial);
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring, 100));
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));

		// The restart keeps the saved data, including TutorialCompleted. Quality is still unset,
		// so the loading level leads to game level 4.
		Play.NewStart(keepSavedData: true);
		Play.Load(2);
		Assert.True(Engine.RunUntil(() => Application.loadedLevel == 4, 100));
		Engine.Step(90);
		Play.OpenFromMenu(UIElementEnum.ButtonPlayMainMenu, SceneEnum.GameScene);
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameDuring, 100));
		Assert.False(Accessor.TutorialManagerScript.isTutorialActive);
		// The second start goes straight to play at level 1, with no lesson active and no hint
		// shown.
		Assert.Equal(1, Accessor.WaveScript.levelNumber);
		Assert.False(HintShown());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheFirstFeverEverShowsItsLessonAndIsSavedAsPassed()
	{
		// The key is deleted before the run so that this fever counts as the first one ever.
		Play.StartRun(() => PlayerPrefs.DeleteKey("FeverTutorialPassed"));
		Assert.True(Accessor.TutorialManagerScript.isFirstFeverEver);
		// The five life stars that fill the fever, collected.
		for (int i = 0; i < 5; i++)
		{
			// Each call counts one collected life star, and five of them fill the fever.
			Accessor.PlayerScript.CollectedLifeSpark();
		}
		Assert.Equal("FEVER! EVERY MONSTER NEAR YOU\nBURSTS INTO STARS", Message());
		Assert.False(Accessor.TutorialManagerScript.isFirstFeverEver);
		Assert.Equal(1, PlayerPrefs.GetInt("FeverTutorialPassed"));
		Assert.Empty(Engine.Errors);
	}
}
