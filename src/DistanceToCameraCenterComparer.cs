/*
 * Orders enemies by their stored distance to the camera centre, ascending, for sorting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DistanceToCameraCenterComparer : IComparer<Enemy>
{
    #region Public Methods

    public int Compare(Enemy x, Enemy y)
    {
        return x.distanceToCameraCenter.CompareTo(y.distanceToCameraCenter);
    }

    #endregion
}
