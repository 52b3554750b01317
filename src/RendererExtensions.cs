/*
 * Adds a Renderer test of whether its bounds intersect the given planes.
 */
using UnityEngine;

public static class RendererExtensions 
{
    public static bool IsVisibleFrom(this Renderer renderer, Plane[] planes) 
    {
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }
}
