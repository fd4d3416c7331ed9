/*
 * Maps the game's audio enums to the FMOD event names they play under, and maps each board region
 * to its ambience. It also builds the list of note numbers sounded along a winning tile path. The
 * name mappings are plain switches that throw ArgumentException for any value not listed, so a new
 * enum member needs a matching case here. winTileSounds keeps no state and calls itself to extend
 * paths longer than eight tiles.
 */
using static GaldeRex.Extensions;
using FMOD.Studio;
using FMODUnity;

using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public static class AudioHelper
{
    public static string toFmodName(this AudioSfx _sfx)
    {
        switch (_sfx)
        {
            case AudioSfx.BUTTON_CLICK:
                return "ButtonClick";
            case AudioSfx.LEVEL_BUTTON_CLICK:
                return "LevelButtonClick";

            case AudioSfx.CARD_REVEAL:
                return "CardReveal";
            case AudioSfx.CARD_PICK_UP:
                return "CardUp";
            case AudioSfx.CARD_PUT_DOWN_EMPTY:
                return "CardDownEmpty";
            case AudioSfx.CARD_PUT_DOWN_CARD:
                return "CardDownCard";

            case AudioSfx.WIN_TILE:
                return "WinTile";

            case AudioSfx.SCORE_PIN_ACTIVATE:
                return "ScorePin";

            case AudioSfx.BEE_CLICK:
                return "BeeClick";

            default:
                throw new ArgumentException(string.Format("Audio sfx {0} has not been set up in AudioHelper.toFmodName()!", _sfx));
        }
    }

    public static string toFmodName(this AudioAmbience _atmo)
    {
        switch (_atmo)
        {
            case AudioAmbience.MENUS:
                return "A_Menus";
            case AudioAmbience.MEADOW:
                return "A_Meadow";
            case AudioAmbience.WETLANDS:
                return "A_Wetlands";
            case AudioAmbience.UNDERGROWTH:
                return "A_Undergrowth";
            case AudioAmbience.HARVEST:
                return "A_Harvest";
            case AudioAmbience.DUSK:
                return "A_Dusk";
            default:
                throw new ArgumentException(string.Format("Audio atmosphere {0} has not been set up in AudioHelper.toFmodName()!", _atmo));
        }
    }

    public static string toFmodName(this AudioMusic _music)
    {
        switch (_music)
        {
            case AudioMusic.MUSIC:
                return "Music";
            default:
                throw new ArgumentException(string.Format("Audio music {0} has not been set up in AudioHelper.toFmodName()!", _music));
        }
    }

    public static AudioAmbience toAmbience(this Regions _region)
    {
        switch (_region)
        {
            case Regions.HARVEST:
                return AudioAmbience.HARVEST;
            case Regions.MEADOW:
                return AudioAmbience.MEADOW;
            case Regions.DUSK:
                return AudioAmbience.DUSK;
            case Regions.UNDERGROWTH:
                return AudioAmbience.UNDERGROWTH;
            case Regions.WETLANDS:
                return AudioAmbience.WETLANDS;
            default:
                throw new System.ArgumentException(string.Format("Region {0} not set up for AudioAmbience in AudioHelper.toAmbience()", _region));
        }
    }

    /// <summary>
    /// Returns one number per tile. A path of up to eight tiles takes that many values from the
    /// fixed order below and sorts them: 3 tiles give 3, 5, 8, or 3, 5, 10 when _replace_first
    /// swaps the leading 8 for 10.
    /// </summary>
    public static List<int> winTileSounds(int _path_length, bool _replace_first, bool _reverse_above_8 = true)
    {
        var _nbs = new List<int>
        {8,5,3,1,4,2,7,6};
        if(_replace_first)
            _nbs[0] = 10;

        if (_path_length <= _nbs.Count)
        {
            var _taken = _nbs.Take(_path_length).ToList();
            _taken.Sort();
            return _taken;
        }
        
        //loop
        var _new_nbs = winTileSounds(_path_length - 7, false, false);
        _new_nbs.RemoveAt(0);
        if(_reverse_above_8)
            _new_nbs.Reverse();
        // The full sorted eight (1 to 8, or 1 to 7 and 10 after replacement) go to addRange
        // together with the shorter list.
        _nbs.Sort();
        return _new_nbs.addRange(_nbs);
    }
}
