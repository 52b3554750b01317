/*
 * Plain data holder for a rectangle's left and bottom edges and size.
 */
using UnityEngine;

public class BoundingBox
{
    #region Fields

    public float left, bottom, width, height;

    #endregion
}
