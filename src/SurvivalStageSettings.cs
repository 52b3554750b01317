using UnityEngine;

/// <summary>
/// The survival stage's tuning values, set in the inspector; the defaults are the values a new
/// scene starts with.
/// </summary>
public class SurvivalStageSettings : MonoBehaviour
{
	/// <summary>
	/// Seconds of life a run starts with before the "bullet_time" upgrade is applied.
	/// </summary>
	public int PlayerLifeTime = 60;

	/// <summary>
	/// Below this many seconds of life left, the layers start to darken.
	/// </summary>
	public float TintStartTime = 15f;

	/// <summary>
	/// How many of the latest kills the same-kill achievements look back over.
	/// </summary>
	public int AchievementMaxLastKill = 10;

	/// <summary>
	/// Seconds from the hero's birth particles to the hero being shown.
	/// </summary>
	public float LumBirthTime = 1f;

	/// <summary>
	/// Seconds the hero's glow takes to fade in at birth.
	/// </summary>
	public float LumGlowFadeTime = 1f;
}
