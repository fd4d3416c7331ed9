/*
 * Works out the player's level score from the board and handles the win. On a win it records the
 * score, as progress for campaign levels or as the author score for editor levels. After the win
 * animation it starts the pin animation on the panel for the level's origin. author_score is
 * filled only for non-editor levels, in onSetUp, which must run before these checks.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;

public class ScoreController : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private LevelController         controller;
    [SerializeField]
    private ScorePinHandler         lvl_complete_score_ui;
    [SerializeField]
    private ScorePinHandler         lvl_verified_score_ui;
    [SerializeField]    
    private int                     score_on_win = 3;
    public int                      score { get; private set; }
    public Maybe<int>               author_score { get; private set; } = new Maybe<int>();



    public bool achievedAuthorScore()
    {
        // With no author score, as for editor levels, any score counts as achieved.
        if (!author_score.is_some) return true;
        return score >= author_score.value;
    }



    public void onSetUp()
    {
        if (!GameHandler.instance.level_from_editor) author_score = GameHandler.instance.getLevel().level_score.maybe();
    }



    /// <summary>
    /// Called when calculating the score
    /// </summary>
    public void calculateScore(Dictionary<Vector2Int, BoardSpace> _board, bool _win = false)
    {
        // A win adds score_on_win, 3 by default, to the board's score.
        score = _board.calculateScore() + (_win ? score_on_win : 0);
    }



    /// <summary>
    /// Called when the player has won the level
    /// </summary>
    public void onWin()
    {
        calculateScore(controller.board, true);

        if (GameHandler.instance.shouldSaveProgress()) GameHandler.instance.levelComplete(score);
        if (GameHandler.instance.level_from_editor) GameHandler.instance.setLevelScore(score);
    }



    /// <summary>
    /// The pin target is the author score when the player is at or below it, otherwise the player's
    /// score. Example: author 5 and score 4 give target 5 with 4 filled; a score of 7 gives 7 and
    /// 7.
    /// </summary>
    public void onAnimationEnd()
    {
        (GameHandler.instance.level_from_editor ? lvl_verified_score_ui : lvl_complete_score_ui).createPinsAnimation(author_score.is_some && score <= author_score.value ? author_score.value : score, score);
    }
}
