using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A piece of the UI (a button, a text, a badge, a pop-up) that UIElementManager shows, hides, moves between
/// its positions, fades and scales. Its GameObject is named after its UIElementEnum value.
/// </summary>
public class UIElement : MonoBehaviour
{
	/// <summary>
	/// The sprites the element colours; Sprites[0] is its main picture. Left empty, it takes the sprites of the
	/// element's object and of its children.
	/// </summary>
	public List<tk2dSprite> Sprites = new List<tk2dSprite>();

	/// <summary>
	/// Whether a press on the element is taken; a pop-up makes the rest of the current UI unavailable.
	/// </summary>
	public bool isAvailable = true;

	/// <summary>
	/// DestionationPos, measured from originalPos: off screen for the elements that slide in and out.
	/// </summary>
	public Vector3 destinationOffset;

	/// <summary>
	/// Destination2Pos, measured from originalPos (the side menu folded under its button, the score moved aside
	/// for a message).
	/// </summary>
	public Vector3 destination2Offset;

	internal UIElementEnum elementEnum;
	internal bool hasElementEnum;
	internal Task moveTask;
	internal Task scaleTask;

	private Vector3 _originalPos;
	private float _alpha = 1f;
	private bool _isInitialized;
	private Coroutine _fadeRoutine;

	/// <summary>
	/// The local position the element rests at on screen: where it stood when the level was built.
	/// </summary>
	public Vector3 originalPos
	{
		get
		{
			Init();
			return _originalPos;
		}
		set
		{
			Init();
			_originalPos = value;
		}
	}

	/// <summary>
	/// Reads the element's name, rest position and parts once, on the first use of the element, when the level
	/// is built and placed.
	/// </summary>
	internal void Init()
	{
		if (_isInitialized)
		{
			return;
		}

		_isInitialized = true;
		_originalPos = transform.localPosition;
		hasElementEnum = Enum.IsDefined(typeof(UIElementEnum), name);
		if (hasElementEnum)
		{
			elementEnum = (UIElementEnum)Enum.Parse(typeof(UIElementEnum), name);
		}

		CollectParts();
	}

	protected virtual void CollectParts()
	{
		if (Sprites == null || Sprites.Count == 0)
		{
			Sprites = GetComponentsInChildren<tk2dSprite>(true).ToList();
		}
	}

	public void ActivateUIElement()
	{
		gameObject.SetActive(true);
	}

	public void DeactivateUIElement()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Puts the element at once at one of its positions, ending a move still running.
	/// </summary>
	public void SetToSpecificPos(ButtonMovePos pos)
	{
		if (moveTask != null)
		{
			moveTask.Stop();
			moveTask = null;
		}

		transform.localPosition = GetPosition(pos);
	}

	internal Vector3 GetPosition(ButtonMovePos pos)
	{
		switch (pos)
		{
			case ButtonMovePos.DestionationPos:
				return originalPos + destinationOffset;
			case ButtonMovePos.Destination2Pos:
				return originalPos + destination2Offset;
			default:
				return originalPos;
		}
	}

	/// <summary>
	/// Sets the alpha of every sprite of the element, keeping their colours.
	/// </summary>
	public virtual void SetAlpha(float alpha)
	{
		Init();
		_alpha = alpha;

		foreach (tk2dSprite sprite in Sprites.Where(s => s != null))
		{
			Color color = sprite.color;
			color.a = alpha;
			sprite.color = color;
		}
	}

	/// <summary>
	/// Fades the element from its alpha to the given one over duration seconds of real time, so it also runs
	/// while the game is paused. A new fade of the element ends the one still running.
	/// </summary>
	public IEnumerator Fade(float duration, float alpha)
	{
		if (gameObject.activeInHierarchy)
		{
			// Run on the element itself, so that stopping the element's coroutines stops its fade.
			if (_fadeRoutine != null)
			{
				StopCoroutine(_fadeRoutine);
			}

			_fadeRoutine = StartCoroutine(FadeRoutine(duration, alpha));
			yield return _fadeRoutine;
		}
		else
		{
			IEnumerator routine = FadeRoutine(duration, alpha);
			while (routine.MoveNext())
			{
				yield return routine.Current;
			}
		}
	}

	private IEnumerator FadeRoutine(float duration, float alpha)
	{
		float startAlpha = _alpha;
		return Tween(this, duration, t => SetAlpha(Mathf.Lerp(startAlpha, alpha, t)));
	}

	/// <summary>
	/// Utilities.TweenRealTime, ending early once owner is destroyed.
	/// </summary>
	internal static IEnumerator Tween(UnityEngine.Object owner, float duration, Action<float> apply)
	{
		return Utilities.TweenRealTime(duration, () => owner != null, apply);
	}
}
