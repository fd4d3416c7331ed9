/*
 * Turns level events into sound: ambience and music for the current region on set-up, and one-shot
 * effects for picking up, putting down, revealing, button clicks, score pins and each tile of the
 * winning path. Win-tile sounds are prepared once by calculateWinTileSounds and then used in order
 * by onWinTile.
 */
using GaldeRex;
using System.Collections.Generic;
using UnityEngine;

public class LevelAudioController : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] private ScoreController score_controller;

    private List<int> win_tiles;
    private int current_tile = 0;

    public void onSetUp()
    {
        AudioHandler.instance.playAmbience(GameHandler.instance.region.toAmbience());
        AudioHandler.instance.playMusicIfDifferent(GameHandler.instance.region.maybe(), GameHandler.instance.random.Next(2, 6));
    }

    public void onPickUp(Vector2Int _pos, AbstractDeck _deck)
    {
        AudioHandler.instance.playSfx(AudioSfx.CARD_PICK_UP);
    }

    public void onPutDown(Vector2Int _pos, AbstractDeck _deck)
    {
        // The card sound plays when the resulting stack holds more than one card, otherwise the
        // empty one.
        AudioHandler.instance.playSfx(_deck.Cards_in_deck > 1 ? AudioSfx.CARD_PUT_DOWN_CARD : AudioSfx.CARD_PUT_DOWN_EMPTY);
    }

    public void makeVisible()
    {
        AudioHandler.instance.playSfx(AudioSfx.CARD_REVEAL);
    }

    public void onButton(BoardSpace _button, List<BoardSpace> _gates, bool _on)
    {
    }

    public void onButtonClick()
    {
        AudioHandler.instance.playSfx(AudioSfx.BUTTON_CLICK);
    }

    public void onScorePin(bool _last = false)
    {
        // The last pin passes 0.4 instead of 0.99 as the second argument.
        AudioHandler.instance.playSfx(AudioSfx.SCORE_PIN_ACTIVATE, _last ? 0.4f : 0.99f);
    }

    /// <summary>
    /// Must run before the first onWinTile; builds the list from the path length and the
    /// author-score result and rewinds the index.
    /// </summary>
    public void calculateWinTileSounds(RecursivePath _path)
    {
        win_tiles = AudioHelper.winTileSounds(_path.path_length, score_controller.achievedAuthorScore());
        current_tile = 0;
    }

    public void onWinTile()
    {
        // Past the end the index is clamped to the last entry, so extra tiles repeat the final
        // sound; with an empty list the index becomes -1 and the lookup throws.
        if (win_tiles.Count <= current_tile)
        {
            Debug.LogError($"not enough win tiles in list? {win_tiles.Count} sounds prepared for {current_tile} current tile number!");
            current_tile = win_tiles.Count - 1;
        }
        AudioHandler.instance.playSfx(AudioSfx.WIN_TILE, win_tiles[current_tile]);
        current_tile++;
    }
}
