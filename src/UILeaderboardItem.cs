using System.Collections;
using UnityEngine;

/// <summary>
/// One row of a leaderboard: the player's name on TextMeshes[0] and the score on TextMeshes[1].
/// </summary>
public class UILeaderboardItem : UIElementTextMesh
{
	/// <summary>
	/// Seconds a row takes to fold away and open again with its new name and score.
	/// </summary>
	private const float SwitchTime = 0.3f;

	private Coroutine _switchRoutine;
	private float _height;

	protected override void CollectParts()
	{
		base.CollectParts();
		_height = transform.localScale.y;
	}

	public void SetNameAndScore(string playerName, string score)
	{
		Init();

		if (TextMeshes.Count > 0)
		{
			TextMeshes[0].SetAndCommitText(playerName);
		}

		if (TextMeshes.Count > 1)
		{
			TextMeshes[1].SetAndCommitText(score);
		}
	}

	/// <summary>
	/// Folds the row flat, writes the new name and score, and opens it again. A row off in the hierarchy takes
	/// them at once.
	/// </summary>
	public void Switch(string playerName, string score)
	{
		Init();

		if (!gameObject.activeInHierarchy)
		{
			SetNameAndScore(playerName, score);
			return;
		}

		if (_switchRoutine != null)
		{
			StopCoroutine(_switchRoutine);
		}

		_switchRoutine = StartCoroutine(SwitchRoutine(playerName, score));
	}

	private IEnumerator SwitchRoutine(string playerName, string score)
	{
		// A switch cut short leaves the row part folded: it folds on from there and opens to its full height.
		float foldedFrom = transform.localScale.y;
		IEnumerator fold = Tween(this, SwitchTime / 2f, t => SetHeight(Mathf.Lerp(foldedFrom, 0f, t)));
		while (fold.MoveNext())
		{
			yield return fold.Current;
		}

		SetNameAndScore(playerName, score);

		IEnumerator open = Tween(this, SwitchTime / 2f, t => SetHeight(Mathf.Lerp(0f, _height, t)));
		while (open.MoveNext())
		{
			yield return open.Current;
		}
		_switchRoutine = null;
	}

	private void SetHeight(float height)
	{
		Vector3 scale = transform.localScale;
		scale.y = height;
		transform.localScale = scale;
	}
}
