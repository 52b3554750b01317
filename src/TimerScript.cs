using UnityEngine;

/// <summary>
/// The in-game life timer: shows the seconds of life left, in a warning colour once few are left.
/// </summary>
public class TimerScript : MonoBehaviour
{
	/// <summary>
	/// The text showing the seconds.
	/// </summary>
	public tk2dTextMesh timerText;

	/// <summary>
	/// Below this many seconds the text takes the warning colour.
	/// </summary>
	public float warningTime = 5f;

	public Color normalColor = Color.white;
	public Color warningColor = Color.red;

	/// <summary>
	/// Shows the timer afresh, in its normal colour: a new run or a revive.
	/// </summary>
	public void ActivateTimer()
	{
		timerText.color = normalColor;
		timerText.renderer.enabled = true;
	}

	/// <summary>
	/// Shows the seconds left, rounded up: 4.2 shows "5", and only 0 shows "0".
	/// </summary>
	public void SetTime(float seconds)
	{
		int shown = (int)System.Math.Ceiling(Mathf.Max(0f, seconds));
		timerText.text = shown.ToString();
		timerText.color = seconds < warningTime ? warningColor : normalColor;
		timerText.Commit();
	}
}
