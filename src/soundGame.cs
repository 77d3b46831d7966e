/// <summary>
/// Sound names for SoundController.playSound, one per clip Scenes assigns.
/// </summary>
public enum soundGame
{
    GameOver,
    PlayerHit,
    ButtonClick,
    GoldPoint,
    PlayerJump
}
