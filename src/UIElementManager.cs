using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the UI elements of the level by their UIElementEnum and the elements of the current UI scene (main
/// menu, game, game over, shop, species, ...): places, shows, hides, moves, fades, scales and rotates them.
/// </summary>
public class UIElementManager : MonoBehaviour
{
	/// <summary>
	/// The UI scenes; the elements of each are those under the root given to SetCurUIScene, with the shared
	/// elements added to it.
	/// </summary>
	public enum UISceneEnum
	{
		MainMenu,
		PreGame,
		InGame,
		Pause,
		Revive,
		GameOver,
		Shop,
		Species
	}

	/// <summary>
	/// Seconds of real time an element takes to move, scale or rotate, and a fade by default.
	/// </summary>
	public float ElementMoveTime = 0.5f;

	public UISceneEnum CurUIScene { get; private set; }

	private readonly Dictionary<UIElementEnum, UIElement> _elements = new Dictionary<UIElementEnum, UIElement>();
	private readonly List<UIElement> _curUIElements = new List<UIElement>();

	/// <summary>
	/// The elements of the current UI scene, its own first.
	/// </summary>
	internal IEnumerable<UIElement> CurUIElements
	{
		get { return _curUIElements.Where(e => e != null); }
	}

	/// <summary>
	/// Finds every UI element of the level, active or not, by the name of its object.
	/// </summary>
	private void RegisterElements()
	{
		_elements.Clear();

		foreach (UIElement element in Resources.FindObjectsOfTypeAll(typeof(UIElement)).Cast<UIElement>())
		{
			element.Init();
			if (element.hasElementEnum && !_elements.ContainsKey(element.elementEnum))
			{
				_elements.Add(element.elementEnum, element);
			}
		}
	}

	public UIElement GetUIElement(UIElementEnum elementEnum)
	{
		UIElement element;
		if (!_elements.TryGetValue(elementEnum, out element) || element == null)
		{
			// The first look, or an element built since the last one.
			RegisterElements();
			_elements.TryGetValue(elementEnum, out element);
		}

		if (element == null)
		{
			Debug.LogError("No UI element named " + elementEnum + " in the level");
		}

		return element;
	}

	/// <summary>
	/// The element value an object's name stands for; throws on a name that is none.
	/// </summary>
	public UIElementEnum GetUIElementEnum(string elementName)
	{
		return (UIElementEnum)Enum.Parse(typeof(UIElementEnum), elementName);
	}

	/// <summary>
	/// Makes the elements under uiRoot, active or not, the current UI.
	/// </summary>
	public void SetCurUIScene(UISceneEnum uiScene, GameObject uiRoot)
	{
		CurUIScene = uiScene;
		_curUIElements.Clear();

		if (uiRoot != null)
		{
			foreach (UIElement element in uiRoot.GetComponentsInChildren<UIElement>(true))
			{
				element.Init();
				_curUIElements.Add(element);
			}
		}
	}

	/// <summary>
	/// Adds a shared element (kept outside the scene's root) to the current UI.
	/// </summary>
	public void AddGenericElementsToCurUI(UIElementEnum elementEnum)
	{
		UIElement element = GetUIElement(elementEnum);
		if (element != null && !_curUIElements.Contains(element))
		{
			_curUIElements.Add(element);
		}
	}

	/// <summary>
	/// Puts every element of the current UI at its DestionationPos, where those that slide in start from.
	/// </summary>
	public void PlaceUIElements()
	{
		foreach (UIElement element in CurUIElements)
		{
			element.SetToSpecificPos(ButtonMovePos.DestionationPos);
		}
	}

	public void ActivateCurUIElements()
	{
		foreach (UIElement element in CurUIElements.ToList())
		{
			element.ActivateUIElement();
		}
	}

	public void DeactivateCurUIElements()
	{
		foreach (UIElement element in CurUIElements.ToList())
		{
			element.DeactivateUIElement();
		}
	}

	public void ActivateSpecificElement(UIElementEnum elementEnum)
	{
		UIElement element = GetUIElement(elementEnum);
		if (element != null)
		{
			element.ActivateUIElement();
		}
	}

	public void DeactivateSpecificElement(UIElementEnum elementEnum)
	{
		UIElement element = GetUIElement(elementEnum);
		if (element != null)
		{
			element.DeactivateUIElement();
		}
	}

	public void SetUIElementAvailable(UIElementEnum elementEnum, bool isAvailable)
	{
		UIElement element = GetUIElement(elementEnum);
		if (element != null)
		{
			element.isAvailable = isAvailable;
		}
	}

	public void SetCurUIElementsAvailable(bool isAvailable)
	{
		foreach (UIElement element in CurUIElements)
		{
			element.isAvailable = isAvailable;
		}
	}

	/// <summary>
	/// Shows the element at full alpha or hides it at none; it stays active and can be faded back.
	/// </summary>
	public void SetUIElementVisibility(UIElementEnum elementEnum, bool isVisible)
	{
		UIElement element = GetUIElement(elementEnum);
		if (element != null)
		{
			element.SetAlpha(isVisible ? 1f : 0f);
		}
	}

	public void SetUIElementScale(UIElementEnum elementEnum, Vector3 scale)
	{
		UIElement element = GetUIElement(elementEnum);
		if (element == null)
		{
			return;
		}

		StopTask(ref element.scaleTask);
		element.transform.localScale = scale;
	}

	public IEnumerator MoveUIElement(UIElementEnum elementEnum, ButtonMovePos pos, Action<Task> onTaskCreated = null, bool waitForCompletion = false)
	{
		return MoveUIElement(GetUIElement(elementEnum), pos, onTaskCreated, waitForCompletion);
	}

	/// <summary>
	/// Moves the element to one of its positions in ElementMoveTime. The move runs as a Task, handed to
	/// onTaskCreated so that it can be stopped, and goes on after this coroutine ends unless waitForCompletion
	/// keeps it to the end of the move. A new move of the element ends the one still running.
	/// </summary>
	public IEnumerator MoveUIElement(UIElement element, ButtonMovePos pos, Action<Task> onTaskCreated = null, bool waitForCompletion = false)
	{
		if (element == null)
		{
			yield break;
		}

		StopTask(ref element.moveTask);

		Transform target = element.transform;
		Vector3 startPos = target.localPosition;
		Vector3 endPos = element.GetPosition(pos);
		Task task = new Task(UIElement.Tween(target, ElementMoveTime, t => target.localPosition = Vector3.Lerp(startPos, endPos, Utilities.EaseOutCubic(0f, 1f, t, 1f))));
		element.moveTask = task;

		if (onTaskCreated != null)
		{
			onTaskCreated(task);
		}

		while (waitForCompletion && task.Running)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Fades the element to alpha in duration seconds (ElementMoveTime when none is given), as a Task like
	/// MoveUIElement.
	/// </summary>
	public IEnumerator FadeUIElement(float alpha, UIElementEnum elementEnum, float duration = -1f, Action<Task> onTaskCreated = null, bool waitForCompletion = false)
	{
		UIElement element = GetUIElement(elementEnum);
		if (element == null)
		{
			yield break;
		}

		Task task = new Task(element.Fade(duration < 0f ? ElementMoveTime : duration, alpha));

		if (onTaskCreated != null)
		{
			onTaskCreated(task);
		}

		while (waitForCompletion && task.Running)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Scales the element from one scale to another in ElementMoveTime, as a Task like MoveUIElement.
	/// </summary>
	public IEnumerator ScaleUIElement(Vector3 fromScale, Vector3 toScale, UIElementEnum elementEnum, Action<Task> onTaskCreated = null, bool waitForCompletion = false)
	{
		UIElement element = GetUIElement(elementEnum);
		if (element == null)
		{
			yield break;
		}

		StopTask(ref element.scaleTask);

		Transform target = element.transform;
		target.localScale = fromScale;
		Task task = new Task(UIElement.Tween(target, ElementMoveTime, t => target.localScale = Vector3.Lerp(fromScale, toScale, Utilities.EaseOutCubic(0f, 1f, t, 1f))));
		element.scaleTask = task;

		if (onTaskCreated != null)
		{
			onTaskCreated(task);
		}

		while (waitForCompletion && task.Running)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Turns the element by angle degrees about its z axis in ElementMoveTime, clockwise or back.
	/// </summary>
	public IEnumerator RotateUIElement(float angle, bool isClockwise, UIElementEnum elementEnum)
	{
		UIElement element = GetUIElement(elementEnum);
		if (element == null)
		{
			yield break;
		}

		Transform target = element.transform;
		Vector3 startAngles = target.localEulerAngles;
		// Clockwise on screen is a negative turn about z.
		float turn = isClockwise ? -angle : angle;

		IEnumerator tween = UIElement.Tween(target, ElementMoveTime, t =>
			target.localEulerAngles = new Vector3(startAngles.x, startAngles.y, startAngles.z + turn * Utilities.EaseOutCubic(0f, 1f, t, 1f)));
		while (tween.MoveNext())
		{
			yield return tween.Current;
		}
	}

	private static void StopTask(ref Task task)
	{
		if (task != null)
		{
			task.Stop();
			task = null;
		}
	}
}
