/// <summary>
/// Names a walk animation and its mirrored form, valued 0 and 1.
/// </summary>
public enum AnimationEnum
{
    Walk,Walk_Mirror
}
