using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Orders enemies by their stored distance to the character, ascending.
/// </summary>
public class DistanceComparer : IComparer<Enemy>
{
    public int Compare(Enemy x, Enemy y)
    {
        return x.distanceToCharacter.CompareTo(y.distanceToCharacter);
    }
}
