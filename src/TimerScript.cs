using System.Linq;
using UnityEngine;

/// <summary>
/// The in-game life timer: shows the seconds of life left, in a warning colour once few are left.
/// </summary>
public class TimerScript : MonoBehaviour
{
	/// <summary>
	/// The text showing the seconds; left empty, the first text mesh on this object or its children.
	/// </summary>
	public tk2dTextMesh timerText;

	/// <summary>
	/// Below this many seconds the text takes the warning colour.
	/// </summary>
	public float warningTime = 5f;

	public Color normalColor = Color.white;
	public Color warningColor = Color.red;

	/// <summary>
	/// The seconds shown last.
	/// </summary>
	public float remainingTime;

	public bool isActive;

	/// <summary>
	/// Shows the timer afresh, in its normal colour: a new run or a revive.
	/// </summary>
	public void ActivateTimer()
	{
		isActive = true;
		tk2dTextMesh text = GetText();
		if (text != null)
		{
			text.color = normalColor;
			text.renderer.enabled = true;
		}
	}

	public void DeactivateTimer()
	{
		isActive = false;
	}

	/// <summary>
	/// Shows the seconds left, rounded up: 4.2 shows "5", and only 0 shows "0".
	/// </summary>
	public void SetTime(float seconds)
	{
		remainingTime = seconds;
		tk2dTextMesh text = GetText();
		if (text == null)
		{
			return;
		}

		int shown = (int)System.Math.Ceiling(Mathf.Max(0f, seconds));
		text.text = shown.ToString();
		text.color = seconds < warningTime ? warningColor : normalColor;
		text.Commit();
	}

	private tk2dTextMesh GetText()
	{
		if (timerText == null)
		{
			timerText = GetComponentsInChildren<tk2dTextMesh>(true).FirstOrDefault();
		}
		return timerText;
	}
}
