/*
 * Holds the player's settings as integers, cached in a dictionary and stored in PlayerPrefs, and
 * applies the ones that affect the screen, audio and language. The static properties are the
 * public face. Each goes through GameHandler.instance.settings_handler, so GameHandler must exist
 * before any of them is touched, and each converts between the stored int and a bool, float or
 * enum. A setting is read from PlayerPrefs, or from its default, only on first request and is then
 * served from the cache. onStart applies the stored screen mode and language at launch.
 */
using GaldeRex.Save;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;

public class SettingsHandler
{
    /// <summary>
    /// Width over height as floats; for example, 1920×1080 gives about 1.778.
    /// </summary>
    public static float resolution_ratio
    {
        get { return (float) Screen.width / Screen.height; }
    }

    public static float comparative_resolution_ratio
    {
        // Ratio relative to 16:9: exactly 1 for 16:9, about 1.33 for 2560×1080, and below 1 for
        // narrower screens.
        get { return resolution_ratio / (16f / 9); }
    }

    public void onStart()
    {
        setScreenMode(screen_mode);
        // SettingsHandler is not a MonoBehaviour, so the language coroutine is hosted on
        // GameHandler.
        GameHandler.instance.StartCoroutine(setLanguage(language));
    }

    public void setSetting(Settings _setting, int _value, bool _save = true)
    {
        settings[_setting] = _value;
        // With _save false only the cached value changes, and the change is not written to
        // PlayerPrefs.
        if(_save) GaldeRex.Save.SaveHandler.savePlayerPref(getPlayerPrefName(_setting), _value, _save);
    }
    public int getSetting(Settings _setting)
    {
        if (!settings.ContainsKey(_setting))
            settings[_setting] = loadOrGetDefault(_setting);
    
        return settings[_setting];
    }

    public static int screen_mode
    {
        get { return GameHandler.instance.settings_handler.getSetting(Settings.SCREEN_MODE); }
        set 
        {
            // Returns early when the mode is unchanged; otherwise the screen is changed first and
            // the new value is stored after.
            if (value == screen_mode) return;

            GameHandler.instance.settings_handler.setScreenMode(value);
            GameHandler.instance.settings_handler.setSetting(Settings.SCREEN_MODE, value);
        }
    }

    public static bool tutorial
    {
        // Stored inverted: 0 means on and 1 means off, so the default 0 enables it.
        get { return GameHandler.instance.settings_handler.getSetting(Settings.TUTORIAL) == 0; }
        set { GameHandler.instance.settings_handler.setSetting(Settings.TUTORIAL, value ? 0 : 1); }
    }

    public static bool spiders
    {
        get { return GameHandler.instance.settings_handler.getSetting(Settings.SPIDERS) == 0; }
        set { GameHandler.instance.settings_handler.setSetting(Settings.SPIDERS, value ? 0 : 1); }
    }

    public static bool advice
    {
        get { return GameHandler.instance.settings_handler.getSetting(Settings.ADVICE) == 0; }
        set { GameHandler.instance.settings_handler.setSetting(Settings.ADVICE, value ? 0 : 1); }
    }

    public static float master_volume
    {
        // Volumes are stored as whole percentages: setting 0.756 stores 75, which reads back as
        // 0.75.
        get { return GameHandler.instance.settings_handler.getSetting(Settings.MASTER_VOLUME) / 100f; }
        set
        {
            GameHandler.instance.settings_handler.setSetting(Settings.MASTER_VOLUME, Mathf.FloorToInt(value * 100));
            // The passed value, not the floored one, goes to AudioHandler.
            AudioHandler.instance.setMasterVolume(value, true);
        }
    }

    public static float music_volume
    {
        get { return GameHandler.instance.settings_handler.getSetting(Settings.MUSIC_VOLUME) / 100f; }
        set
        {
            GameHandler.instance.settings_handler.setSetting(Settings.MUSIC_VOLUME, Mathf.FloorToInt(value * 100));
            AudioHandler.instance.setMusicVolume(value, true);
        }
    }

    public static float ambience_volume
    {
        get { return GameHandler.instance.settings_handler.getSetting(Settings.AMBIENCE_VOLUME) / 100f; }
        set
        {
            GameHandler.instance.settings_handler.setSetting(Settings.AMBIENCE_VOLUME, Mathf.FloorToInt(value * 100));
            AudioHandler.instance.setAmbienceVolume(value, true);
        }
    }

    public static float sfx_volume
    {
        get { return GameHandler.instance.settings_handler.getSetting(Settings.SFX_VOLUME) / 100f; }
        set
        { 
            GameHandler.instance.settings_handler.setSetting(Settings.SFX_VOLUME, Mathf.FloorToInt(value * 100));
            AudioHandler.instance.setSfxVolume(value, true);
        }
    }

    public static LanguagesSupported language
    {
        get { return (LanguagesSupported) GameHandler.instance.settings_handler.getSetting(Settings.LANGUAGE); }
        set
        {
            // Skips the write and the locale switch when the language is unchanged.
            if (value == language) return;
            
            GameHandler.instance.settings_handler.setSetting(Settings.LANGUAGE, (int) value);
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale(new UnityEngine.Localization.LocaleIdentifier(GameHelper.getLanguageCode(value)));
        }
    }

    /// <summary>
    /// Cache keyed by setting; getSetting fills it lazily and setSetting updates it.
    /// </summary>
    private Dictionary<Settings, int> settings = new Dictionary<Settings, int>();

    /// <summary>
    /// 0 is exclusive fullscreen and 1 is a fullscreen window, both at the monitor's current
    /// resolution; 2 is windowed. Any other value logs an error and changes nothing.
    /// </summary>
    private void setScreenMode(int _screen_mode)
    {
        switch (_screen_mode)
        {
            case 0:
                Screen.fullScreen = true;
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                break;

            case 1:
                Screen.fullScreen = true;
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                break;

            case 2:
                Screen.fullScreen = false;
                Screen.fullScreenMode = FullScreenMode.Windowed;
                break;

            default:
                Debug.LogError(String.Format("Could not find screen mode {0} in SettingsHandler.setScreenMode()", _screen_mode));
                break;
        }
    }

    private IEnumerator setLanguage(LanguagesSupported _lang)
    {
        // Waits for the localization system to finish initializing before selecting a locale.
        yield return LocalizationSettings.InitializationOperation;
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale(new UnityEngine.Localization.LocaleIdentifier(GameHelper.getLanguageCode(_lang)));
    }

    //SETTINGS FUNCTIONS - SAVE SETTINGS IN DICTIONARY AND PLAYERPREFS
    #region Settings

   

    private static int loadOrGetDefault(Settings _setting)
    {
        // The value from getDefault is passed as the fallback for the setting's PlayerPrefs key.
        return GaldeRex.Save.SaveHandler.getPlayerPrefsInt(getPlayerPrefName(_setting), getDefault(_setting));
    }

    /// <summary>
    /// Each setting needs a case here and in getDefault; a missing one throws ArgumentException on
    /// first read.
    /// </summary>
    private static String getPlayerPrefName(Settings _setting)
    {
        switch (_setting)
        {
            case Settings.TUTORIAL:
                return "G_Tutorial";

            case Settings.SPIDERS:
                return "G_Spiders";

            case Settings.ADVICE:
                return "G_Advice";

            case Settings.MASTER_VOLUME:
                return "A_Master";

            case Settings.MUSIC_VOLUME:
                return "A_Music";

            case Settings.AMBIENCE_VOLUME:
                return "A_Ambience";

            case Settings.SFX_VOLUME:
                return "A_Sfx";

            case Settings.SCREEN_MODE:
                return "Gr_Mode";

            case Settings.LANGUAGE:
                return "M_Language";

            default:
                throw new ArgumentException(string.Format("No name set for settings {0}! in SettingHandler.getPlayerPrefName()", _setting));
        }
    }

    private static int getDefault(Settings _setting)
    {
        switch (_setting)
        {
            case Settings.TUTORIAL:
                return 0;
            case Settings.SPIDERS:
                return 0;
            case Settings.ADVICE:
                return 0;
            case Settings.MASTER_VOLUME:
                return 75;
            case Settings.MUSIC_VOLUME:
                return 100;
            case Settings.AMBIENCE_VOLUME:
                return 100;
            case Settings.SFX_VOLUME:
                return 100;
            case Settings.SCREEN_MODE:
                return 0;
            case Settings.LANGUAGE:
                return (int)getDefaultLanguage();

            default:
                throw new ArgumentException(string.Format("No default set for settings {0}! in SettingHandler.getDefault()", _setting));
        }
    }


    /// <summary>
    /// Only French is detected from the system language; anything else gets English.
    /// </summary>
    private static LanguagesSupported getDefaultLanguage()
    {
        if (Application.systemLanguage == SystemLanguage.French)
            return LanguagesSupported.FRENCH;

        return LanguagesSupported.ENGLISH;
    }


    #endregion
}
