/*
 * These tests cover the core loop of a run: monsters spawn with their signs, drawing a sign
 * possesses that monster, and a run ends by time or when a monster kills the hero. Each test
 * starts with Play.StartRun, uses Play.Draw to act, then waits on game state through
 * Engine.RunUntil within a frame limit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	[Fact]
	public void AWaveSpawnsMonstersCarryingTheirSigns()
	{
		Play.StartRun();
		Assert.All(Accessor.EnemyCollector.enemiesOnScreen, enemy =>
			Assert.Equal(EnemyXMLParser.ReadSignListFromXML(enemy.enemyName.ToString()), enemy.enemySign));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DrawingAMonstersSignPossessesItTheHostBeforeDiesAndTheScoreRises()
	{
		Play.StartRun();
		// The last monster on screen is possessed first.
		Enemy first = Accessor.EnemyCollector.enemiesOnScreen.Last();
		Play.Draw(first.enemySign);
		Assert.Same(first, Accessor.CharacterScript._curParentEnemy);
		int score = Accessor.PlayerScript.GetScore();
		// The next target needs a different sign from the first; otherwise drawing it would not
		// pick it out.
		Assert.True(Engine.RunUntil(() => Accessor.EnemyCollector.enemiesOnScreen.Any(e => e != first && e.enemySign != first.enemySign), 600));
		Enemy second = Accessor.EnemyCollector.enemiesOnScreen.Last(e => e != first && e.enemySign != first.enemySign);
		Play.Draw(second.enemySign);
		Assert.Same(second, Accessor.CharacterScript._curParentEnemy);
		// When the hero leaves the first host, that host dies and leaves enemiesInGame.
		Assert.DoesNotContain(first, Accessor.EnemyCollector.enemiesInGame);
		Assert.True(Accessor.PlayerScript.GetScore() > score);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AMonsterPushedBackByAJumpKillsTheHeroOnceItsRecoilIsOver()
	{
		Play.StartRun();
		EnemyCollector monsters = Accessor.EnemyCollector;
		Play.Draw(monsters.enemiesOnScreen.Last().enemySign);
		// Into the monster nearing the hero, then into one that has another close behind it.
		Assert.True(Engine.RunUntil(() => monsters.enemiesInBounds.Any(e => Mathf.Abs(e.transform.position.x - Accessor.Character.transform.position.x) < 3f), 300));
		Play.Draw(monsters.enemiesInBounds[0].enemySign);
		// The host chosen is one that has another monster walking the same way inside
		// recoilForceRadius of its bounds, so the jump pushes that other monster.
		Enemy host = monsters.enemiesInBounds.First(e => monsters.enemiesInGame.Any(n => n != e && n.direction == e.direction
			&& Utilities.InAreaAccordingToBounds(e.bodyMeshRenderer.bounds, Accessor.CharacterScript.recoilForceRadius, n.bodyMeshRenderer.bounds)));
		Play.Draw(host.enemySign);
		Assert.Same(host, Accessor.CharacterScript._curParentEnemy);
		// Exactly one monster may be in the recoil area; Single throws otherwise.
		Enemy pushed = monsters.enemiesInGame.Single(e => monsters.enemiesInRecoilArea.Contains(e.gameObject));

		// No more drawing: the pushed monster walks back into the hero.
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameOver, 300));
		Assert.Equal(GameOverReason.Enemy, Accessor.StageManagerScript.GameOverReason);
		// The monster recorded as the hero's killer has to be the one that was pushed.
		Assert.Same(pushed, Accessor.CharacterScript.EnemyKilledLum);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheLifeTimeRunningOutEndsTheRunByTime()
	{
		Play.StartRun();
		// Half a second of life left, so the run ends by time within 300 frames.
		Accessor.PlayerScript.remainingLifeTime = 0.5f;
		Assert.True(Engine.RunUntil(() => Accessor.GameStateScript.CurGameState == GameStateEnum.GameOver, 300));
		Assert.Equal(GameOverReason.Time, Accessor.StageManagerScript.GameOverReason);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PauseStopsPlayAndResumeRestoresIt()
	{
		Play.StartRun();
		Play.Tap(UIElementEnum.ButtonPause);
		Assert.Equal(GameStateEnum.Pause, Accessor.GameStateScript.CurGameState);
		// A paused game runs with a time scale near zero.
		Assert.True(Time.timeScale < 0.001f);
		Assert.True(AudioListener.pause);
		float life = Accessor.PlayerScript.remainingLifeTime;
		Engine.Step(60);
		// Life time compared to two decimal places: 60 frames of pause must not use it up.
		Assert.Equal(life, Accessor.PlayerScript.remainingLifeTime, 2);
		Play.Tap(UIElementEnum.ButtonPause);
		Assert.NotEqual(GameStateEnum.Pause, Accessor.GameStateScript.CurGameState);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Empty(Engine.Errors);
	}
}
