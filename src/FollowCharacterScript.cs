/*
 * Moves the camera carrier toward the target's x on each physics step with smooth damping, keeping
 * y at 0 and its own z. The aim x is clamped between two ground bounds, each widened by the
 * camera's right-edge world x. After each move, every MovingLayer-tagged object gets MovePlane
 * with the carrier's distPercentage.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class FollowCharacterScript : MonoBehaviour
{
    /// <summary>
    ///   Target Transform.
    /// </summary>
    public Transform targetTransform;

    public float speed;

    private float cameraHalfWidth;
    private float minX;

    public float dampTime = 0.3f;
    private float maxX;
    private MoveCameraCarrierScript moveCameraCarrierScript;
    private List<MoveLayerScript> layerList;
    private Vector3 velocity = Vector3.zero;

    private readonly Vector3 cameraCenter = new Vector3(.5f, .5f, 0);


    private void Start()
    {
        // Both bounds are read once by object name; if either object is missing, Find returns null
        // and this line throws.
        maxX = GameObject.Find("_GroundLeftBound").transform.position.x;
        minX = GameObject.Find("_GroundRightBound").transform.position.x;

        moveCameraCarrierScript = GetComponent<MoveCameraCarrierScript>();

        // This is the world x of the screen's right edge when Start runs, and it is used to widen
        // both bounds.
        cameraHalfWidth =
            Accessor.SceneManagerScript.MainCamera.ScreenToWorldPoint(
                new Vector3(Accessor.SceneManagerScript.MainCamera.pixelWidth, 0, 0)).x;

        minX -= cameraHalfWidth;
        maxX += cameraHalfWidth;

        var layerList_ = GameObject.FindGameObjectsWithTag("MovingLayer");
        layerList = new List<MoveLayerScript>();

        foreach (var gameObject_ in layerList_)
        {
            layerList.Add(gameObject_.GetComponent<MoveLayerScript>());
        }
    }

    private void FixedUpdate()
    {
        if (targetTransform)
        {
            FollowCharacter();
        }
    }

    private void FollowCharacter()
    {
        var targetPosition = targetTransform.position;

        // For example, with minX 2 and a target at x 1, the camera aims at x 2.
        if (minX > targetPosition.x)
        {
            targetPosition.x = minX;
        }

        if (maxX < targetPosition.x)
        {
            targetPosition.x = maxX;
        }

        var delta = targetPosition - Accessor.SceneManagerScript.MainCamera.ViewportToWorldPoint(cameraCenter);
        var destination = transform.position + delta;
        destination.y = 0;
        destination.z = transform.position.z;

        targetPosition.y = 0;
        targetPosition.z = transform.position.z;

        // SmoothDamp stores its speed in velocity between calls, so that field must last from one
        // step to the next; dampTime sets roughly how long catching up takes.
        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, dampTime);

        foreach (var layer in layerList)
        {
            layer.MovePlane(moveCameraCarrierScript.distPercentage);
        }
    }

    public float GetMinX()
    {
        return minX;
    }

    public float GetMaxX()
    {
        return maxX;
    }
}
