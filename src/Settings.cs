/// <summary>
/// Identifies nine setting entries, including four volume channels, screen mode and language.
/// </summary>
public enum Settings
{
    TUTORIAL,
    SPIDERS,
    ADVICE,
    MASTER_VOLUME,
    MUSIC_VOLUME,
    AMBIENCE_VOLUME,
    SFX_VOLUME,
    SCREEN_MODE,
    LANGUAGE
}
