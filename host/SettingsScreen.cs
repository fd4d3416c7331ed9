using System;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Stands for the settings screen, which is not among these scripts: it sets each value through
/// SettingsHandler's properties, as that screen's controls would, and moves the scene's screen mode
/// and language dropdowns to the new value.
/// </summary>
static class SettingsScreen
{
    private static readonly string[] screen_modes = { "fullscreen", "borderless", "windowed" };

    public static void set(string _setting, string _value)
    {
        switch (_setting.ToLowerInvariant())
        {
            case "master": SettingsHandler.master_volume = percent(_value); break;
            case "music": SettingsHandler.music_volume = percent(_value); break;
            case "ambience": SettingsHandler.ambience_volume = percent(_value); break;
            case "sfx": SettingsHandler.sfx_volume = percent(_value); break;
            case "language":
                SettingsHandler.language = _value == "fr" ? LanguagesSupported.FRENCH : _value == "en" ? LanguagesSupported.ENGLISH
                                           : throw new ArgumentException("language is en or fr");
                showIn("language", (int)SettingsHandler.language);
                break;
            case "screen":
                int mode = Array.IndexOf(screen_modes, _value);
                SettingsHandler.screen_mode = mode >= 0 ? mode : throw new ArgumentException("screen is fullscreen, borderless or windowed");
                showIn("screen-mode", mode);
                break;
            case "spiders": SettingsHandler.spiders = on(_value); break;
            case "tutorial": SettingsHandler.tutorial = on(_value); break;
            case "advice": SettingsHandler.advice = on(_value); break;
            default: throw new ArgumentException($"no setting '{_setting}'");
        }
    }

    /// <summary>The dropdown of that name, where the scene has one, shows the value.</summary>
    private static void showIn(string _dropdown, int _value)
    {
        foreach (TMP_Dropdown d in Engine.scene_objects().Where(_g => _g.name == _dropdown).Select(_g => _g.GetComponent<TMP_Dropdown>()).Where(_d => _d != null))
            d.value = _value;
    }

    private static float percent(string _value) => int.Parse(_value) is int p && p >= 0 && p <= 100 ? p / 100f : throw new ArgumentException("a volume is 0 to 100");
    private static bool on(string _value) => _value == "on" || (_value == "off" ? false : throw new ArgumentException("say on or off"));
}
