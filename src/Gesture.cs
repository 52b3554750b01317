/*
 * Holds a drawn stroke as its raw points plus the Unistroke templates built from them. The list
 * constructor copies the points and adds two templates, one for the points in order and one for
 * them reversed. The three-argument constructor takes both templates ready-made.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gesture
{
    public List<Unistroke> unistrokes;
    public List<Vector2> points;
    public GestureTypeEnum type;
    public Vector2 lastTouchPoint;

    public Gesture()
    {
        unistrokes = new List<Unistroke>();
        points = new List<Vector2>();
        lastTouchPoint = new Vector2();
    }

    public Gesture(List<Vector2> pointList)
    {
        unistrokes = new List<Unistroke>();
        points = new List<Vector2>();
        // The points are copied into a new list, so later changes to the caller's list do not
        // reach this gesture.
        points.AddRange(pointList);
        lastTouchPoint = new Vector2();
        unistrokes.Add(new Unistroke(points));

        List<Vector2> flippedPointList = new List<Vector2>();

        // For example, points A, B, C produce the reversed list C, B, A.
        for (int i = points.Count-1; i >= 0 ; i--)
        {
            flippedPointList.Add(points[i]);
        }

        unistrokes.Add(new Unistroke(flippedPointList));
    }

    ~Gesture() { }
    public Gesture(List<Vector2> pointList,Unistroke u1,Unistroke u2)
    {
        points = new List<Vector2>();
        points.AddRange(pointList);
        lastTouchPoint = new Vector2();
        unistrokes = new List<Unistroke>();
        unistrokes.Add(u1);
        unistrokes.Add(u2);
    }

}
