/// <summary>
/// Pairs a tk2d sprite with a gesture type. The empty constructor leaves both fields at their
/// defaults.
/// </summary>
public class GestureAndSprite
{
    public tk2dSprite gestureSprite;
    public GestureTypeEnum gestureType;

    public GestureAndSprite() { }

    public GestureAndSprite(tk2dSprite gestureSprite,GestureTypeEnum gestureType)
    {
        this.gestureSprite = gestureSprite;
        this.gestureType = gestureType;
    }
}
