using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's shared helpers: random numbers, easing, fades and scales over time, 2D bounds tests, button ray casts,
/// camera conversions, hierarchy and text helpers, and the extension methods the scripts call on Unity and tk2d types.
/// </summary>
public static class Utilities
{
	public enum TitleCase
	{
		First,
		All
	}

	// Set before Initialize too, so scripts of a level loaded on its own can draw numbers.
	public static System.Random R = new System.Random();

	public static void Initialize()
	{
		R = new System.Random();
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
			float t = Progress(elapsed, duration);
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
			float t = Progress(elapsed, duration);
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
	/// Starts the same fade, as a task, and returns at once.
	/// </summary>
	public static void FadeMaterialColor(this GameObject target, float duration, float toAlpha)
	{
		new Task(FadeMaterialColorAndWaitUntilComplete(target, duration, toAlpha));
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

	/// <summary>
	/// The first letter in upper case, the rest as it is.
	/// </summary>
	public static string FirstLetterToUpper(this string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return char.ToUpper(text[0], CultureInfo.InvariantCulture) + text.Substring(1);
	}

	/// <summary>
	/// Sets the text mesh's text and commits it.
	/// </summary>
	public static void SetMeshText(tk2dTextMesh textMesh, string text)
	{
		textMesh.SetAndCommitText(text);
	}

	#region Random

	/// <summary>
	/// A whole number from min up to, not including, max.
	/// </summary>
	public static int NextInt(int min, int max)
	{
		return R.Next(min, max);
	}

	/// <summary>
	/// A number from min to max.
	/// </summary>
	public static float NextFloat(float min, float max)
	{
		return (float)(R.NextDouble() * (max - min)) + min;
	}

	#endregion

	#region Easing

	// Easing functions: the value going from start to end at time t of a move lasting duration; t is held inside
	// 0..duration, so the value stops at end.

	public static float EaseOutCubic(float start, float end, float t, float duration)
	{
		float p = Progress(t, duration) - 1f;
		return start + (end - start) * (p * p * p + 1f);
	}

	public static float EaseInOutCubic(float start, float end, float t, float duration)
	{
		float p = Progress(t, duration) * 2f;
		if (p < 1f)
		{
			return start + (end - start) * 0.5f * p * p * p;
		}
		p -= 2f;
		return start + (end - start) * 0.5f * (p * p * p + 2f);
	}

	public static float EaseOutExpo(float start, float end, float t, float duration)
	{
		float p = Progress(t, duration);
		if (p >= 1f)
		{
			return end;
		}
		return start + (end - start) * (1f - Mathf.Pow(2f, -10f * p));
	}

	static float Progress(float t, float duration)
	{
		return duration <= 0f ? 1f : Mathf.Clamp01(t / duration);
	}

	/// <summary>
	/// After delay, moves the object from where it is to target over duration; the share of the way covered follows
	/// ease going from start to end (0 and 1 for the whole way).
	/// </summary>
	public static IEnumerator EaseFuncPos(GameObject target, Vector3 targetPos, float start, float end, float delay,
		float duration, Func<float, float, float, float> ease)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		Vector3 fromPos = target.transform.position;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			target.transform.position = fromPos + (targetPos - fromPos) * ease(start, end, elapsed, duration);
			yield return null;
			elapsed += Time.deltaTime;
		}
		target.transform.position = fromPos + (targetPos - fromPos) * end;
	}

	#endregion

	#region Fades

	/// <summary>
	/// Fades the sprite's alpha from fromAlpha to toAlpha over duration. A fade towards a visible alpha switches the
	/// sprite's renderer on; disableWhenDone switches it off at the end.
	/// </summary>
	public static IEnumerator FadeVertexColor(this tk2dBaseSprite sprite, float duration, float fromAlpha, float toAlpha,
		bool disableWhenDone = false)
	{
		if (toAlpha > 0f)
		{
			sprite.renderer.enabled = true;
		}
		float elapsed = 0f;
		while (true)
		{
			float t = Progress(elapsed, duration);
			Color color = sprite.color;
			color.a = Mathf.Lerp(fromAlpha, toAlpha, t);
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
	/// Fades the text's alpha (both gradient colours) from fromAlpha to toAlpha over duration.
	/// </summary>
	public static IEnumerator FadeTextMeshColor(tk2dTextMesh textMesh, float duration, float fromAlpha, float toAlpha)
	{
		float elapsed = 0f;
		while (true)
		{
			float t = Progress(elapsed, duration);
			float alpha = Mathf.Lerp(fromAlpha, toAlpha, t);
			Color color = textMesh.color;
			Color color2 = textMesh.color2;
			color.a = alpha;
			color2.a = alpha;
			textMesh.color = color;
			textMesh.color2 = color2;
			textMesh.Commit();
			if (t >= 1f)
			{
				yield break;
			}
			yield return null;
			elapsed += Time.deltaTime;
		}
	}

	/// <summary>
	/// Turns the sprite's colour from fromColor to toColor over duration.
	/// </summary>
	public static IEnumerator TintVertexColor(tk2dBaseSprite sprite, float duration, Color fromColor, Color toColor)
	{
		return TintVertexColor(sprite, duration, 1f, fromColor, toColor);
	}

	/// <summary>
	/// Turns the sprite's colour over duration from fromColor the given share (0..1) of the way to toColor.
	/// </summary>
	public static IEnumerator TintVertexColor(tk2dBaseSprite sprite, float duration, float amount, Color fromColor,
		Color toColor)
	{
		Color endColor = Color.Lerp(fromColor, toColor, amount);
		float elapsed = 0f;
		while (true)
		{
			float t = Progress(elapsed, duration);
			sprite.color = Color.Lerp(fromColor, endColor, t);
			if (t >= 1f)
			{
				yield break;
			}
			yield return null;
			elapsed += Time.deltaTime;
		}
	}

	#endregion

	#region Real time

	/// <summary>
	/// Calls apply each frame with the part done, 0 to 1, over duration seconds of real time, so it also runs while
	/// the game is paused, and last with 1. Ends at once, without calling apply again, when goOn turns false.
	/// </summary>
	public static IEnumerator TweenRealTime(float duration, Func<bool> goOn, Action<float> apply)
	{
		float elapsed = 0f;
		float lastTime = Time.realtimeSinceStartup;
		while (elapsed < duration)
		{
			if (!goOn())
			{
				yield break;
			}
			apply(elapsed / duration);
			yield return null;
			elapsed += Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
		}
		if (goOn())
		{
			apply(1f);
		}
	}

	/// <summary>
	/// Waits the given seconds of real time.
	/// </summary>
	public static IEnumerator WaitRealTime(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
	}

	#endregion

	#region Bounds
	// The game is seen from the front: its bounds tests look at x and y, whatever depth each object stands at.

	/// <summary>
	/// The boxes overlap on screen.
	/// </summary>
	public static bool Intersects(Bounds a, Bounds b)
	{
		return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
	}

	/// <summary>
	/// A spark's box touches the other box on screen.
	/// </summary>
	public static bool SparkIntersects(Bounds a, Bounds b)
	{
		return Intersects(a, b);
	}

	/// <summary>
	/// The two boxes overlap on screen.
	/// </summary>
	public static bool BoundsIntersect(Bounds a, Bounds b)
	{
		return Intersects(a, b);
	}

	/// <summary>
	/// The point lies inside the box on screen.
	/// </summary>
	public static bool BoundContains(Bounds bounds, Vector3 point)
	{
		return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
	}

	/// <summary>
	/// The other box reaches into the area made of this box grown by radius on every side.
	/// </summary>
	public static bool InAreaAccordingToBounds(this Bounds area, float radius, Bounds other)
	{
		Bounds grown = new Bounds(area.center, area.size + new Vector3(radius * 2f, radius * 2f, 0f));
		return Intersects(grown, other);
	}

	/// <summary>
	/// Compares the on-screen distance between the two boxes' centres with distance.
	/// </summary>
	public static bool CompareGivenDistanceBetweenBounds(Bounds a, Bounds b, float distance, Compare compare)
	{
		float between = Vector2.Distance(new Vector2(a.center.x, a.center.y), new Vector2(b.center.x, b.center.y));
		switch (compare)
		{
			case Compare.Greater:
				return between > distance;
			case Compare.GreaterEq:
				return between >= distance;
			case Compare.Lower:
				return between < distance;
			case Compare.LowerEq:
				return between <= distance;
			default:
				return Mathf.Approximately(between, distance);
		}
	}

	/// <summary>
	/// The renderer's box is inside the planes (a camera's view).
	/// </summary>
	public static bool IsVisibleFrom(Renderer renderer, Plane[] planes)
	{
		return renderer.IsVisibleFrom(planes);
	}

	#endregion

	#region Cameras and input

	public static bool IsTouchPlatform()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
	}

	/// <summary>
	/// The ray from the camera (the scene's main camera when none is given) through the mouse hits a collider of the
	/// object or of one of its children.
	/// </summary>
	public static bool RayCastToButtons(GameObject button, Camera camera = null)
	{
		if (camera == null)
		{
			camera = Accessor.SceneManagerScript.MainCamera;
		}
		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		foreach (Collider collider in button.GetComponentsInChildren<Collider>())
		{
			if (collider.Raycast(ray, out hit, float.PositiveInfinity))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The point in the main camera's world that shows where the point of the second (UI) camera's world shows, at
	/// the same distance from the camera.
	/// </summary>
	public static Vector3 SecondToMainCamera(Vector3 point)
	{
		Vector3 screenPoint = Accessor.SceneManagerScript.SecondCamera.WorldToScreenPoint(point);
		return Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(screenPoint);
	}

	/// <summary>
	/// The other way: from the main camera's world to the second camera's.
	/// </summary>
	public static Vector3 MaintoSecondCamera(Vector3 point)
	{
		Vector3 screenPoint = Accessor.SceneManagerScript.MainCamera.WorldToScreenPoint(point);
		return Accessor.SceneManagerScript.SecondCamera.ScreenToWorldPoint(screenPoint);
	}

	/// <summary>
	/// The point of the first line (through point1 along direction1) nearest to the second line; false, with point1
	/// given, when the lines are parallel.
	/// </summary>
	public static bool ClosestPointsOnTwoLines(out Vector3 closestPoint, Vector3 point1, Vector3 direction1,
		Vector3 point2, Vector3 direction2)
	{
		float a = Vector3.Dot(direction1, direction1);
		float b = Vector3.Dot(direction1, direction2);
		float e = Vector3.Dot(direction2, direction2);
		float d = a * e - b * b;
		if (Mathf.Abs(d) < 1e-6f)
		{
			closestPoint = point1;
			return false;
		}
		Vector3 r = point1 - point2;
		float c = Vector3.Dot(direction1, r);
		float f = Vector3.Dot(direction2, r);
		float s = (b * f - c * e) / d;
		closestPoint = point1 + direction1 * s;
		return true;
	}

	#endregion

	#region Objects

	/// <summary>
	/// The component of the object that implements the interface T; null when none does.
	/// </summary>
	public static T GetInterface<T>(this GameObject target) where T : class
	{
		foreach (Component component in target.GetComponents<Component>())
		{
			T found = component as T;
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Sets each of the object's immediate children active or inactive; the object itself is left as it is.
	/// </summary>
	public static void SetActiveImmediateChildren(this GameObject target, bool active)
	{
		foreach (Transform child in target.transform)
		{
			child.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Puts the object and everything under it on the layer.
	/// </summary>
	public static void SetLayerRecursively(GameObject target, int layer)
	{
		target.layer = layer;
		foreach (Transform child in target.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	/// <summary>
	/// The first object named name anywhere under the object; null when there is none.
	/// </summary>
	public static GameObject FindInChildren(GameObject parent, string name)
	{
		foreach (Transform child in parent.transform)
		{
			if (child.name == name)
			{
				return child.gameObject;
			}
			GameObject found = FindInChildren(child.gameObject, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Gives the character its mirrored walk, "MirrorAnims/name/walk_mirror", as the "walk_mirror" clip.
	/// </summary>
	public static void AddAnimationClips(ref GameObject character, string name)
	{
		AnimationClip walk = (AnimationClip)Resources.Load("MirrorAnims/" + name + "/walk_mirror", typeof(AnimationClip));
		character.animation.AddClip(walk, "walk_mirror");
	}

	#endregion

	#region Collections and types

	/// <summary>
	/// Rebuilds the dictionary so that it lists its entries from the lowest value to the highest.
	/// </summary>
	public static void OrderDictionaryByValue(ref Dictionary<GameObject, float> dictionary)
	{
		dictionary = dictionary.OrderBy(pair => pair.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
	}

	/// <summary>
	/// The highest value of the enum type.
	/// </summary>
	public static int HighestValueInEnum(Type enumType)
	{
		return Enum.GetValues(enumType).Cast<object>().Max(value => Convert.ToInt32(value));
	}

	/// <summary>
	/// The drawn gesture's Protractor vector, made as the templates' are: 16 points along the stroke, vectorized
	/// orientation-sensitive.
	/// </summary>
	public static List<float> ProtractorProcess(Gesture gesture)
	{
		return GestureRecognizer.Vectorize(GestureRecognizer.Resample(gesture.points, 16f), true);
	}

	#endregion
}
