/*
 * A single persistent FMOD audio player with three looping event instances, one each for music,
 * ambience and sound effects, created from the assigned event references when Start runs. The
 * volume of each channel is its own level times the master level, read from SettingsHandler's
 * static fields and pushed to all three instances together. Each play call starts its instance
 * only if it is stopped, then sets an FMOD parameter to a value. Music is the exception: it sets a
 * global Studio parameter instead of a parameter on the instance. last_region_music lets callers
 * skip restarting music when the region has not changed.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using GaldeRex;
using System;

public class AudioHandler : MonoBehaviour
{
    public static AudioHandler instance { get; private set; }
    /// <summary>
    /// Starts empty; an empty value stands for "no region", and playMusicIfDifferent treats two
    /// empties as equal.
    /// </summary>
    public Maybe<Regions>   last_region_music { get; private set; } = new Maybe<Regions>();

    EventInstance music_instance;
    EventInstance atmo_instance;
    EventInstance sfx_instance;

    /// <summary>
    /// Defaults used only until setVolumesFromSettings copies the stored settings over them.
    /// </summary>
    float master_volume = 0.75f;
    float music_volume = 1f;
    float ambience_volume = 1f;
    float sfx_volume = 1f;

    public EventReference MusicLoop;
    public EventReference AtmoLoop;
    public EventReference SfxLoop;

    private void Awake()
    {
        // A second copy calls Destroy(this), which removes only this component, so the first
        // instance stays the singleton.
        if (instance != null && instance != this)
        {
            Destroy(this);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    #region Get Volume

    /// <summary>
    /// Effective level is channel times master, e.g. music 0.8 with master 0.5 gives 0.4 sent to
    /// FMOD.
    /// </summary>
    public float MusicVolume {
        get { return music_volume * master_volume; }
    }

    public float AmbienceVolume {
        get { return ambience_volume * master_volume; }
    }

    public float SfxVolume {
        get { return sfx_volume * master_volume; }
    }

    #endregion

    #region Setup

    public void setLastRegionMusic(Maybe<Regions> _region) {
        last_region_music = _region;
    }
    public void Start()
    {
        setUp();
    }

    /// <summary>
    /// Instances must exist before setVolumesFromSettings, because setVolumes applies levels to all
    /// three.
    /// </summary>
    public void setUp() {
        atmo_instance = RuntimeManager.CreateInstance(AtmoLoop);
        music_instance = RuntimeManager.CreateInstance(MusicLoop);
        sfx_instance = RuntimeManager.CreateInstance(SfxLoop);

        setVolumesFromSettings();
    }

    public void setVolumesFromSettings() {
        master_volume = SettingsHandler.master_volume;
        music_volume = SettingsHandler.music_volume;
        ambience_volume = SettingsHandler.ambience_volume;
        sfx_volume = SettingsHandler.sfx_volume;

        setVolumes();
    }

     /// <summary>
    /// Returns whether or not the playback is still running.
    /// </summary>
    bool IsPlaying(EventInstance instance)
    {
        PLAYBACK_STATE state;

        instance.getPlaybackState(out state);

        // Any state other than STOPPED counts as playing, including starting and stopping.
        return state != FMOD.Studio.PLAYBACK_STATE.STOPPED;
    }

    public bool isMusicPlaying() {
        return IsPlaying(music_instance);
    }

    #endregion

    #region Register Volume Settings

    /// <summary>
    /// Passing false only stores the level; the next call with true (or setVolumesFromSettings)
    /// pushes all channels at once.
    /// </summary>
    public void setMasterVolume(float _vol, bool _set = true)
    {
        master_volume = _vol;
        if (_set) setVolumes();
    }

    public void setMusicVolume(float _vol, bool _set = true)
    {
        music_volume = _vol;
        if (_set) setVolumes();
    }

    public void setAmbienceVolume(float _vol, bool _set = true)
    {
        ambience_volume = _vol;
        if (_set) setVolumes();
    }

    public void setSfxVolume(float _vol, bool _set = true)
    {
        sfx_volume = _vol;
        if (_set) setVolumes();
    }

    private void setVolumes() {
        atmo_instance.setVolume(AmbienceVolume);
        music_instance.setVolume(MusicVolume);
        sfx_instance.setVolume(SfxVolume);
    }

    #endregion

    #region Play Sounds

    public bool playWinTile(int _value)
    {
        return playSfx(AudioSfx.WIN_TILE, _value);
    }

    /// <summary>
    /// Invokes an instance of an event
    /// </summary>
    /// <param name="_sfx">Name of event</param>
    public bool playSfx(AudioSfx _sfx, float _value = 0.99f)
    {
        try
        { 
            // Starting only a stopped instance keeps a running loop going without restarting it;
            // the named parameter is then set on it.
            if(!IsPlaying(sfx_instance)) sfx_instance.start();
            sfx_instance.setParameterByName(_sfx.toFmodName(), _value); 

            return true;
        }
        catch (Exception _e)
        {
            Debug.LogError($"Could not play sound {_sfx}! Error: {_e}");
            return false;
        }
    }

    public bool playMusicIfDifferent(Maybe<Regions> _region, int _music_to_play = 1, bool _force_if_not_playing = true) {
        // && binds tighter than ||, so the region test means "both set and equal" or "both empty".
        // Example: same region with music stopped and forcing on skips the early return and
        // restarts; with forcing off, the same region always returns false.
        if ((!_force_if_not_playing || isMusicPlaying())
                && (_region.is_some && last_region_music.is_some && _region.value == last_region_music.value
                    || !_region.is_some && !last_region_music.is_some)) return false;
        setLastRegionMusic(_region);

        return playMusic(_music_to_play);
    }

    public bool playMusic(float _value = 1)
    {
        try
        {
            if (!IsPlaying(music_instance)) music_instance.start();
            // Music is driven through a Studio-wide parameter rather than one on music_instance.
            setGlobalParameter(AudioMusic.MUSIC.toFmodName(), _value);

            return true;
        }
        catch (Exception _e)
        {
            Debug.LogError($"Could not play music {AudioMusic.MUSIC}! Error: {_e}");
            return false;
        }
    }

    public bool playAmbience(AudioAmbience _atmo, float _value = 0.99f)
    {
        try
        {
            if(!IsPlaying(atmo_instance)) atmo_instance.start();
            atmo_instance.setParameterByName(_atmo.toFmodName(), _value);

            return true;
        }
        catch (Exception _e)
        {
            Debug.LogError($"Could not play atmo {_atmo}! Error: {_e}");
            return false;
        }
    }

    public void setGlobalParameter(string _name, float _value)
    {
        RuntimeManager.StudioSystem.setParameterByName(_name, _value);
    }

    #endregion
}
