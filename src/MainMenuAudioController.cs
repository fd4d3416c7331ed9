/*
 * Starts the menu audio and button sounds. Start hooks a click sound onto each listed button and,
 * after waiting for the end of the frame, plays menu ambience and music picked with the game's
 * shared random generator.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Coroutines;
using UnityEngine.UI;

public class MainMenuAudioController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private List<Button> scene_buttons;

    public void Start()
    {
        CoroutineLibrary.start(CoroutineLibrary.waitEndOfFrame().addCallback(() =>
        {
            AudioHandler.instance.playAmbience(AudioAmbience.MENUS);
            AudioHandler.instance.playMusicIfDifferent(new(), GameHandler.instance.random.Next(2, 6), true);
        }), this);

        scene_buttons.ForEach(_b => _b.onClick.AddListener(onButtonClick));
    }

    public void onButtonClick()
    {
        AudioHandler.instance.playSfx(AudioSfx.BUTTON_CLICK);
    }

    public void onLevelButtonClick()
    {
        AudioHandler.instance.playSfx(AudioSfx.LEVEL_BUTTON_CLICK);
    }

    public void onBeeClick()
    {
        AudioHandler.instance.playSfx(AudioSfx.BEE_CLICK);
    }
}
