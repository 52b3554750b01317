using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stroke of a gesture: its points, its Protractor vector and its start and end points.
/// Built from a copy of the points given, with the start and end taken from them and an empty
/// vector; LoadGestures' ProtractorProcess then resamples the points and fills the vector.
/// </summary>
public class Unistroke
{
	public List<Vector2> points;
	public List<float> vector;
	public Vector2 startPoint;
	public Vector2 endPoint;

	public Unistroke(List<Vector2> pointList)
	{
		points = new List<Vector2>(pointList);
		vector = new List<float>();

		if (points.Count > 0)
		{
			startPoint = points[0];
			endPoint = points[points.Count - 1];
		}
	}
}
