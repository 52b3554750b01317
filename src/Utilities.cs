using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's shared helpers: random numbers, fades and scales over time, text casing.
/// </summary>
public static class Utilities
{
	public enum TitleCase
	{
		First,
		All
	}

	public static System.Random R;

	// Runs the fades that callers start without a coroutine of their own; kept across levels.
	static Runner _runner;

	class Runner : MonoBehaviour
	{
	}

	public static void Initialize()
	{
		R = new System.Random();
		if (_runner == null)
		{
			GameObject runnerObject = new GameObject("Utilities");
			UnityEngine.Object.DontDestroyOnLoad(runnerObject);
			_runner = runnerObject.AddComponent<Runner>();
		}
	}

	/// <summary>
	/// Scales the sprite from fromScale to toScale over duration; its alpha goes from fromAlpha to toAlpha,
	/// starting fadeDelay seconds in and ending with the scale. Everything starts after delay.
	/// </summary>
	public static IEnumerator ScaleSpriteAndFade(this tk2dSprite sprite, float duration, float fromScale, float toScale,
		float fromAlpha, float toAlpha, float fadeDelay, float delay, bool disableWhenDone = false)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		float elapsed = 0f;
		while (true)
		{
			float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
			float fadeT = duration <= fadeDelay ? t : Mathf.Clamp01((elapsed - fadeDelay) / (duration - fadeDelay));
			float scale = Mathf.Lerp(fromScale, toScale, t);
			sprite.scale = new Vector3(scale, scale, scale);
			Color color = sprite.color;
			color.a = Mathf.Lerp(fromAlpha, toAlpha, fadeT);
			sprite.color = color;
			if (t >= 1f)
			{
				break;
			}
			yield return null;
			elapsed += Time.deltaTime;
		}
		if (disableWhenDone)
		{
			sprite.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Fades the alpha of a material's color from fromAlpha to toAlpha over duration.
	/// </summary>
	public static IEnumerator FadeMaterialColor(Material material, float duration, float fromAlpha, float toAlpha)
	{
		float elapsed = 0f;
		while (true)
		{
			float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
			Color color = material.color;
			color.a = Mathf.Lerp(fromAlpha, toAlpha, t);
			material.color = color;
			if (t >= 1f)
			{
				yield break;
			}
			yield return null;
			elapsed += Time.deltaTime;
		}
	}

	/// <summary>
	/// Fades the object's material from its current alpha to toAlpha over duration; yield it to wait for the end.
	/// </summary>
	public static IEnumerator FadeMaterialColorAndWaitUntilComplete(this GameObject target, float duration, float toAlpha)
	{
		Material material = target.renderer.material;
		return FadeMaterialColor(material, duration, material.color.a, toAlpha);
	}

	/// <summary>
	/// Starts the same fade and returns at once.
	/// </summary>
	public static void FadeMaterialColor(this GameObject target, float duration, float toAlpha)
	{
		_runner.StartCoroutine(FadeMaterialColorAndWaitUntilComplete(target, duration, toAlpha));
	}

	public static string ToTitleCase(this string text, TitleCase titleCase)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		string lower = text.ToLower(CultureInfo.InvariantCulture);
		if (titleCase == TitleCase.All)
		{
			return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(lower);
		}
		return char.ToUpper(lower[0], CultureInfo.InvariantCulture) + lower.Substring(1);
	}
}
