/*
 * Plays audio for level selection: Start wires a click sound to each listed button and starts
 * meadow ambience, and moveToRegion switches the ambience to the region given as an integer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionAudio : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private List<Button> scene_buttons;

    private void Start()
    {
        scene_buttons.ForEach(_b => _b.onClick.AddListener(onButtonClick));

        AudioHandler.instance.playAmbience(AudioAmbience.MEADOW);
    }

    public void onButtonClick()
    {
        AudioHandler.instance.playSfx(AudioSfx.BUTTON_CLICK);
    }

    public void onLevelButtonClick()
    {
        AudioHandler.instance.playSfx(AudioSfx.LEVEL_BUTTON_CLICK);
    }

    public void moveToRegion(int _region)
    {
        // The int is cast to Regions without a range check.
        AudioHandler.instance.playAmbience(AudioHelper.toAmbience((Regions)_region));
    }
}
