/// <summary>
/// Names four interaction actions, from Play at 0 to GameOver at 3.
/// </summary>
public enum InteractionActionEnum {Play,Replay,QuitToMainMenu,GameOver } 
