/*
 * Enumerates the sound effects, the single music track and the ambience sets, whose entries are
 * the menus plus the five Regions names.
 */
using FMODUnity;
using GaldeRex;
using GaldeRex.Coroutines;
using UnityEngine;

public enum AudioSfx
{
    BUTTON_CLICK,
    LEVEL_BUTTON_CLICK,
    CARD_REVEAL,
    CARD_PICK_UP,
    CARD_PUT_DOWN_EMPTY,
    CARD_PUT_DOWN_CARD,
    WIN_TILE,
    SCORE_PIN_ACTIVATE,
    BEE_CLICK
}

public enum AudioMusic
{
    MUSIC
}

public enum AudioAmbience
{
    MENUS,
    MEADOW,
    WETLANDS,
    UNDERGROWTH,
    HARVEST,
    DUSK
}
