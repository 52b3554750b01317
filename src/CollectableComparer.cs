/*
 * Orders collectables by distance from the camera's top edge, nearest first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectableComparer : IComparer<ICollectable>
{
    public int Compare(ICollectable x, ICollectable y)
    {
        return x.GetDistanceFromTop().CompareTo(y.GetDistanceFromTop());
    }
}
