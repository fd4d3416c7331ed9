/// <summary>
/// Tells where a level came from; UNKNOWN is -1, so GAME starts at zero.
/// </summary>
public enum LevelOrigin
{
    UNKNOWN = -1,
    GAME,
    EDITOR,
    USER
}
