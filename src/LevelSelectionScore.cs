/*
 * Shows a region's score as score/max text, such as 12/15, and lights every pin only once the
 * region's score reaches its maximum.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using GaldeRex;

public class LevelSelectionScore : MonoBehaviour
{
    //Setting
    //References
    [Header("References")]
    [SerializeField] private List<ScorePinUI> score_pins;
    [SerializeField] private TMP_Text score_text;

    //Settings
    [Header("Settings")]
    [SerializeField] private Regions region;

    //Functions

    public void Start()
    {
        setUpScore();
    }
    public void setUpScore()
    {
        int score = GameHandler.instance.getRegionScore(region);
        int max_score = GameHelper.getMaxScore(region);

        // A partial score lights no pins here; only reaching or passing the maximum activates them
        // all.
        if(score >= max_score)
        {
            score_pins.ForEach((ScorePinUI _pin) => { _pin.activateImage(0.5f); });
        }

        score_text.text = string.Format("{0}/{1}", score, max_score);
    }
}
