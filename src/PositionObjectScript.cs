/*
 * Moves the object once, in Start, to one of the UI camera's corners, offset by
 * distanceFromCameraBounds, while keeping its own z. A cornerType that matches no case leaves the
 * object where it is.
 */
using UnityEngine;

public class PositionObjectScript : MonoBehaviour
{
    public Vector3 distanceFromCameraBounds;
    public CornerEnum cornerType;

    private void Start()
    {
        switch (cornerType)
        {
            case CornerEnum.TopLeft:
                PositionTopLeftObject();
                break;
            case CornerEnum.TopRight:
                PositionTopRightObject();
                break;
            case CornerEnum.BottomLeft:
                PositionBottomLeftObject();
                break;
            case CornerEnum.BottomRight:
                PositionBottomRightObject();
                break;
        }

    }

    void Update()
    {
        
    }

    /// <summary>
    /// The offset is subtracted as given, and the z from the subtraction is then replaced. With
    /// offset (1, 1, 0) and corner (-5, 3), the object lands at (-6, 2).
    /// </summary>
    private void PositionTopLeftObject()
    {
        Vector3 topLeftCameraCorner = Accessor.UICameraPropertiesScript.CameraTopLeftWorldPos - distanceFromCameraBounds;
        topLeftCameraCorner.z = transform.position.z;

        transform.position = topLeftCameraCorner;
    }

    /// <summary>
    /// The top-right corner takes x from the bottom-right point and y from the top-left point.
    /// Negating x mirrors the offset, so the same (1, 1, 0) at (5, 3) gives (6, 2). The flip is
    /// written back into the field, so the field holds the mirrored value after Start.
    /// </summary>
    private void PositionTopRightObject()
    {
        distanceFromCameraBounds.x *= -1;
        Vector3 topRightCameraCorner = new Vector3(
            Accessor.UICameraPropertiesScript.CameraBottomRightWorldPos.x, 
            Accessor.UICameraPropertiesScript.CameraTopLeftWorldPos.y, 
            transform.position.z
            );

        Vector3 newTR = topRightCameraCorner - distanceFromCameraBounds;
        newTR.z = transform.position.z;
        transform.position = newTR;
    }

    /// <summary>
    /// Negating y mirrors the offset vertically: (1, 1, 0) at corner (-5, -3) gives (-6, -2).
    /// </summary>
    private void PositionBottomLeftObject()
    {
        distanceFromCameraBounds.y *= -1;
        Vector3 bottomLeftCameraCorner = new Vector3(
            Accessor.UICameraPropertiesScript.CameraTopLeftWorldPos.x,
            Accessor.UICameraPropertiesScript.CameraBottomRightWorldPos.y,
            transform.position.z
            );

        Vector3 newPos = bottomLeftCameraCorner - distanceFromCameraBounds;
        newPos.z = transform.position.z;
        transform.position = newPos;
    }

    /// <summary>
    /// Both axes are negated, so (1, 1, 0) at corner (5, -3) gives (6, -2), matching the other
    /// three corners.
    /// </summary>
    private void PositionBottomRightObject()
    {
        distanceFromCameraBounds.x *= -1;
        distanceFromCameraBounds.y *= -1;
        Vector3 bottomRightCameraCorner = new Vector3(
            Accessor.UICameraPropertiesScript.CameraBottomRightWorldPos.x,
            Accessor.UICameraPropertiesScript.CameraBottomRightWorldPos.y,
            transform.position.z
            );

        Vector3 newPos = bottomRightCameraCorner - distanceFromCameraBounds;
        newPos.z = transform.position.z;
        transform.position = newPos;
    }
}
