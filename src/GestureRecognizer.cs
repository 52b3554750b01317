using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Protractor gesture recognizer (Yang Li, 2010) and the $1 steps LoadGestures also runs on
/// the templates. A stroke is resampled to N points along its path, moved to its centroid,
/// optionally turned to the nearest of eight base orientations, and flattened into a unit
/// vector; two vectors are compared by the smallest angle between them over rotations
/// (Protractor's closed form, which only turns by less than a quarter turn, so a shape that needs
/// more, such as one upside down, comes out far), and the score is the inverse of that angle in
/// radians, so higher is closer.
/// </summary>
public static class GestureRecognizer
{
	/// <summary>
	/// The smallest distance scored, so a perfect match scores 10000 instead of infinity.
	/// </summary>
	private const float MinDistance = 0.0001f;

	/// <summary>
	/// Templates whose distances differ by less than this are a tie, broken by direction.
	/// </summary>
	private const float TieDistance = 0.00001f;

	/// <summary>
	/// Returns n points spaced evenly along the path of the given points, the first and last on
	/// the stroke's ends; n is the point count (16 for Protractor). The list given is left as it
	/// is. No points give an empty list, and a stroke of no length gives n copies of its point.
	/// </summary>
	public static List<Vector2> Resample(List<Vector2> points, float n)
	{
		int count = Math.Max((int)n, 2);
		List<Vector2> newPoints = new List<Vector2>(count);

		if (points.Count == 0)
		{
			return newPoints;
		}

		float interval = PathLength(points) / (count - 1);

		if (interval <= 0f)
		{
			while (newPoints.Count < count)
			{
				newPoints.Add(points[0]);
			}
			return newPoints;
		}

		float travelled = 0f;
		Vector2 previous = points[0];
		newPoints.Add(previous);

		int i = 1;
		while (i < points.Count && newPoints.Count < count)
		{
			Vector2 current = points[i];
			float distance = Distance(previous, current);

			if (distance > 0f && travelled + distance >= interval)
			{
				// The new point starts the rest of this segment.
				float t = (interval - travelled) / distance;
				Vector2 newPoint = new Vector2(previous.x + t * (current.x - previous.x), previous.y + t * (current.y - previous.y));
				newPoints.Add(newPoint);
				previous = newPoint;
				travelled = 0f;
			}
			else
			{
				travelled += distance;
				previous = current;
				i++;
			}
		}

		// Rounding can leave the last point out.
		while (newPoints.Count < count)
		{
			newPoints.Add(points[points.Count - 1]);
		}

		return newPoints;
	}

	/// <summary>
	/// Protractor's vector: the points moved so their centroid is the origin, rotated so the
	/// first point lies on the x axis (orientation-insensitive) or only as far as the nearest of
	/// the eight base orientations, multiples of 45 degrees (orientation-sensitive), then laid out
	/// as x0, y0, x1, y1, ... and divided by the vector's length.
	/// </summary>
	public static List<float> Vectorize(List<Vector2> points, bool orientationSensitive)
	{
		List<float> vector = new List<float>(points.Count * 2);

		if (points.Count == 0)
		{
			return vector;
		}

		Vector2 centroid = Centroid(points);
		double indicativeAngle = Math.Atan2(points[0].y - centroid.y, points[0].x - centroid.x);
		double delta;

		if (orientationSensitive)
		{
			double baseOrientation = (Math.PI / 4.0) * Math.Floor((indicativeAngle + Math.PI / 8.0) / (Math.PI / 4.0));
			delta = baseOrientation - indicativeAngle;
		}
		else
		{
			delta = -indicativeAngle;
		}

		double cos = Math.Cos(delta);
		double sin = Math.Sin(delta);
		double sum = 0.0;
		List<double> values = new List<double>(points.Count * 2);

		foreach (Vector2 point in points)
		{
			double x = point.x - centroid.x;
			double y = point.y - centroid.y;
			double newX = x * cos - y * sin;
			double newY = y * cos + x * sin;
			values.Add(newX);
			values.Add(newY);
			sum += newX * newX + newY * newY;
		}

		double magnitude = Math.Sqrt(sum);

		foreach (double value in values)
		{
			// All points on the centroid leave a zero vector, which matches nothing.
			vector.Add(magnitude > 0.0 ? (float)(value / magnitude) : 0f);
		}

		return vector;
	}

	/// <summary>
	/// Rotates the points about their centroid so that the line from the first point to the
	/// centroid points along +x ($1's indicative angle set to zero).
	/// </summary>
	public static List<Vector2> RotateToZero(List<Vector2> points)
	{
		if (points.Count == 0)
		{
			return new List<Vector2>();
		}

		Vector2 centroid = Centroid(points);
		double angle = Math.Atan2(centroid.y - points[0].y, centroid.x - points[0].x);

		return RotateBy(points, centroid, -angle);
	}

	/// <summary>
	/// Scales the points so their bounding box becomes size by size, each axis on its own ($1).
	/// A side with no extent (a straight horizontal or vertical stroke) takes the other side's
	/// factor, and a single spot is left as it is.
	/// </summary>
	public static List<Vector2> ScaleToSquare(List<Vector2> points, float size)
	{
		List<Vector2> newPoints = new List<Vector2>(points.Count);

		if (points.Count == 0)
		{
			return newPoints;
		}

		float minX = float.MaxValue;
		float minY = float.MaxValue;
		float maxX = float.MinValue;
		float maxY = float.MinValue;

		foreach (Vector2 point in points)
		{
			minX = Math.Min(minX, point.x);
			minY = Math.Min(minY, point.y);
			maxX = Math.Max(maxX, point.x);
			maxY = Math.Max(maxY, point.y);
		}

		float width = maxX - minX;
		float height = maxY - minY;
		float scaleX = width > 0f ? size / width : 1f;
		float scaleY = height > 0f ? size / height : 1f;

		if (width <= 0f && height > 0f)
		{
			scaleX = scaleY;
		}
		else if (height <= 0f && width > 0f)
		{
			scaleY = scaleX;
		}

		foreach (Vector2 point in points)
		{
			newPoints.Add(new Vector2(point.x * scaleX, point.y * scaleY));
		}

		return newPoints;
	}

	/// <summary>
	/// Moves the points so their centroid is the origin.
	/// </summary>
	public static List<Vector2> TranslateToOrigin(List<Vector2> points)
	{
		List<Vector2> newPoints = new List<Vector2>(points.Count);

		if (points.Count == 0)
		{
			return newPoints;
		}

		Vector2 centroid = Centroid(points);

		foreach (Vector2 point in points)
		{
			newPoints.Add(new Vector2(point.x - centroid.x, point.y - centroid.y));
		}

		return newPoints;
	}

	/// <summary>
	/// Matches a drawn stroke's Protractor vector against every unistroke of every template (a
	/// template holds its points as drawn and reversed, so either drawing direction matches) and
	/// returns the closest template's type, with Score the inverse of its optimal angular
	/// distance. The stroke's start and end points only break a tie between templates of different
	/// types at the same distance: the one whose own start-to-end direction (read from its vector)
	/// agrees better with theirs wins, else the first. No templates give type none and score 0.
	/// </summary>
	public static Result ProtractorRecognize(List<float> vector, Vector2 startPoint, Vector2 endPoint, List<Gesture> templates)
	{
		GestureTypeEnum bestType = GestureTypeEnum.none;
		float bestDistance = float.MaxValue;
		Vector2 bestDirection = new Vector2(0f, 0f);
		bool found = false;
		Vector2 direction = new Vector2(endPoint.x - startPoint.x, endPoint.y - startPoint.y);

		foreach (Gesture template in templates)
		{
			foreach (Unistroke unistroke in template.unistrokes)
			{
				float distance = OptimalCosineDistance(unistroke.vector, vector);

				if (!found || distance < bestDistance - TieDistance)
				{
					found = true;
					bestType = template.type;
					bestDistance = distance;
					bestDirection = VectorDirection(unistroke.vector);
				}
				else if (distance <= bestDistance + TieDistance && template.type != bestType)
				{
					Vector2 unistrokeDirection = VectorDirection(unistroke.vector);

					if (DirectionAgreement(direction, unistrokeDirection) > DirectionAgreement(direction, bestDirection))
					{
						bestType = template.type;
						bestDistance = Math.Min(distance, bestDistance);
						bestDirection = unistrokeDirection;
					}
				}
			}
		}

		if (!found)
		{
			return new Result(GestureTypeEnum.none, 0f);
		}

		return new Result(bestType, 1f / Math.Max(bestDistance, MinDistance));
	}

	/// <summary>
	/// Protractor's closed-form distance, in radians: the angle between the two vectors after the
	/// second is turned by the best angle found by atan(b / a), less than a quarter turn either
	/// way (0 for the same shape, up to pi). Vectors of different lengths are compared over the
	/// shorter one.
	/// </summary>
	private static float OptimalCosineDistance(List<float> vector1, List<float> vector2)
	{
		double a = 0.0;
		double b = 0.0;
		int length = Math.Min(vector1.Count, vector2.Count) / 2 * 2;

		for (int i = 0; i < length; i += 2)
		{
			a += vector1[i] * vector2[i] + vector1[i + 1] * vector2[i + 1];
			b += vector1[i] * vector2[i + 1] - vector1[i + 1] * vector2[i];
		}

		if (a == 0.0 && b == 0.0)
		{
			return (float)(Math.PI / 2.0);
		}

		double angle = Math.Atan(b / a);
		double similarity = a * Math.Cos(angle) + b * Math.Sin(angle);
		similarity = Math.Max(-1.0, Math.Min(1.0, similarity));

		return (float)Math.Acos(similarity);
	}

	/// <summary>
	/// The start-to-end direction of a vectorized stroke (its last point less its first).
	/// </summary>
	private static Vector2 VectorDirection(List<float> vector)
	{
		if (vector.Count < 4)
		{
			return new Vector2(0f, 0f);
		}

		return new Vector2(vector[vector.Count - 2] - vector[0], vector[vector.Count - 1] - vector[1]);
	}

	/// <summary>
	/// The cosine of the angle between two directions; 0 when either has no length.
	/// </summary>
	private static float DirectionAgreement(Vector2 first, Vector2 second)
	{
		double lengths = Math.Sqrt((double)first.x * first.x + (double)first.y * first.y) * Math.Sqrt((double)second.x * second.x + (double)second.y * second.y);

		if (lengths <= 0.0)
		{
			return 0f;
		}

		return (float)((first.x * second.x + first.y * second.y) / lengths);
	}

	private static Vector2 Centroid(List<Vector2> points)
	{
		double x = 0.0;
		double y = 0.0;

		foreach (Vector2 point in points)
		{
			x += point.x;
			y += point.y;
		}

		return new Vector2((float)(x / points.Count), (float)(y / points.Count));
	}

	private static List<Vector2> RotateBy(List<Vector2> points, Vector2 centre, double angle)
	{
		List<Vector2> newPoints = new List<Vector2>(points.Count);
		double cos = Math.Cos(angle);
		double sin = Math.Sin(angle);

		foreach (Vector2 point in points)
		{
			double x = point.x - centre.x;
			double y = point.y - centre.y;
			newPoints.Add(new Vector2((float)(x * cos - y * sin + centre.x), (float)(x * sin + y * cos + centre.y)));
		}

		return newPoints;
	}

	private static float PathLength(List<Vector2> points)
	{
		float length = 0f;

		for (int i = 1; i < points.Count; i++)
		{
			length += Distance(points[i - 1], points[i]);
		}

		return length;
	}

	private static float Distance(Vector2 first, Vector2 second)
	{
		float dx = second.x - first.x;
		float dy = second.y - first.y;

		return (float)Math.Sqrt(dx * dx + dy * dy);
	}
}
