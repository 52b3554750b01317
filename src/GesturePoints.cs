/*
 * Holds a list of 2D points, which the constructor starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class GesturePoints
{
    public List<Vector2> points;

    public GesturePoints()
    {
        points = new List<Vector2>();
    }
}
