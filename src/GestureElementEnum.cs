/// <summary>
/// Names what a gesture can target, with None at 0 as the default.
/// </summary>
public enum GestureElementEnum {None,Enemy,Enterable,CircleElement,FallingRock,Crystal,Tutorial}
