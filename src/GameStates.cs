/// <summary>
/// Game phases that GameManager reports and the scripts check each frame.
/// </summary>
public enum GameStates
{
    MAINMENU,
    READY,
    INGAME,
    GAMEOVER,
    WAITGAME
}
