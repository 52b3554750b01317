using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The tutorial's drawing hint: the object (a glow with a trail) runs along the given world
/// points at an even speed over the given time, keeping its own z, then destroys its game object.
/// With a single point it marks that point for the time.
/// </summary>
public class ShowDrawingScript : MonoBehaviour
{
	public void Draw(List<Vector2> points, float time)
	{
		// A copy of an inactive template shows itself.
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(DrawProgress(new List<Vector2>(points), time));
	}

	private IEnumerator DrawProgress(List<Vector2> points, float time)
	{
		if (points.Count == 0)
		{
			Destroy(gameObject);
			yield break;
		}

		List<float> distances = new List<float>();
		float totalLength = 0f;
		distances.Add(0f);
		for (int i = 1; i < points.Count; i++)
		{
			totalLength += Vector2.Distance(points[i - 1], points[i]);
			distances.Add(totalLength);
		}

		SetPosition(points[0]);

		float elapsed = 0f;
		while (elapsed < time)
		{
			yield return null;
			elapsed += Time.deltaTime;
			SetPosition(PointAt(points, distances, totalLength * Mathf.Clamp01(elapsed / time)));
		}

		SetPosition(points[points.Count - 1]);
		Destroy(gameObject);
	}

	/// <summary>
	/// The point that lies distance along the path.
	/// </summary>
	private static Vector2 PointAt(List<Vector2> points, List<float> distances, float distance)
	{
		for (int i = 1; i < points.Count; i++)
		{
			if (distance <= distances[i])
			{
				float segment = distances[i] - distances[i - 1];
				float t = segment > 0f ? (distance - distances[i - 1]) / segment : 1f;
				return Vector2.Lerp(points[i - 1], points[i], t);
			}
		}
		return points[points.Count - 1];
	}

	private void SetPosition(Vector2 point)
	{
		transform.position = new Vector3(point.x, point.y, transform.position.z);
	}
}
