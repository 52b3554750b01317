using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the points a kill earns: the enemy's score text ("+12") appears where the enemy died,
/// rises by riseDistance and fades out over showTime. Enemies of one prefab share one score text,
/// so a new kill restarts it.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	public float riseDistance = 0.6f;
	public float showTime = 0.8f;

	private readonly Dictionary<tk2dTextMesh, IEnumerator> _shownScores = new Dictionary<tk2dTextMesh, IEnumerator>();

	public void SetScore(Enemy enemy, int scorePoint)
	{
		ScoreTextStruct scoreText = enemy.ScoreText;

		// The text is found in the enemy's Start; an enemy killed before it leaves nothing to show.
		if (scoreText.Text == null || scoreText.TextGObj == null)
		{
			return;
		}

		IEnumerator shown;
		if (_shownScores.TryGetValue(scoreText.Text, out shown))
		{
			StopCoroutine(shown);
		}

		Vector3 startPos = enemy.transform.position;
		startPos.z = scoreText.TextGObj.position.z;

		scoreText.Text.text = "+" + scorePoint;
		shown = ShowScore(scoreText, startPos);
		_shownScores[scoreText.Text] = shown;
		StartCoroutine(shown);
	}

	private IEnumerator ShowScore(ScoreTextStruct scoreText, Vector3 startPos)
	{
		float curTime = 0f;

		while (curTime < showTime)
		{
			float step = curTime / showTime;
			SetTextState(scoreText, startPos + Vector3.up * (riseDistance * step), 1f - step);

			yield return null;

			curTime += Time.deltaTime;
		}

		SetTextState(scoreText, startPos + Vector3.up * riseDistance, 0f);
		_shownScores.Remove(scoreText.Text);
	}

	private static void SetTextState(ScoreTextStruct scoreText, Vector3 position, float alpha)
	{
		scoreText.TextGObj.position = position;

		Color color = scoreText.Text.color;
		color.a = alpha;
		scoreText.Text.color = color;
		scoreText.Text.Commit();
	}
}
