/*
 * These tests drive the level selection screen and the main menu's play button through the Play
 * host. Each level button shows its pins, or (off) while it is locked. Each region page has its
 * own ambience and a region score. Winning a level raises that score, unlocks the next level, and
 * makes the main menu's play continue with the next level.
 */
using Xunit;

/// <summary>The level selection, played through the host: level buttons, region pages and scores, continuing.</summary>
public class LevelSelectionTests
{
    /// <summary>Level 1 won: B4 onto B5, then R9 turned up and moved away, which opens the middle column.</summary>

    [Fact]
    public void WinningLevelOneLightsItsPinsOpensLevelTwoAndRaisesTheRegionScore()
    {
        using var play = new Play();
        play.run("press levels");
        string before = play.look();
        // Before any win, level 1 has no pins lit, level 2 is locked, and the meadow region scores
        // 0 of 89.
        Assert.Contains("level-1 pins 0/", before);
        Assert.Contains("level-2 (off)", before);
        Assert.Contains("region-score \"0/89\"", before);

        Assert.Contains("LevelButtonClick", play.run("press level-1"));
        Assert.Contains("scene: GameScene", play.look());
        Assert.Contains("=digit-meadow-1", play.look());
        play.run(Play.win_level_1);
        // The waits let the win and the scene change finish before the selection screen is read.
        play.run("wait 2", "press levels", "wait 2");
        string after = play.look();
        Assert.Contains("level-1 pins 5/5", after);
        Assert.Contains("level-2 pins 0/", after);
        Assert.Contains("level-3 (off)", after);
        // Level 1's five pins raise the region score from 0 to 5 of 89, and level 3 stays locked.
        Assert.Contains("region-score \"5/89\"", after);
    }

    [Fact]
    public void PagingSlidesToTheNextRegionWithItsAmbienceAndBackLeavesForTheMainMenu()
    {
        using var play = new Play();
        play.run("press levels");
        // Paging starts the wetlands ambience and shows its levels, of which level 21 is locked.
        // The meadow buttons are gone.
        string next = play.run("press next", "wait 1");
        string screen = play.look();
        Assert.Contains("A_Wetlands", next);
        Assert.Contains("panels: wetlands-levels", screen);
        Assert.Contains("level-21 (off)", screen);
        Assert.Contains("region-score \"0/90\"", screen);
        Assert.DoesNotContain("level-1 ", screen);

        Assert.Contains("A_Meadow", play.run("press previous", "wait 1"));
        Assert.Contains("panels: meadow-levels", play.look());
        Assert.Contains("ButtonClick", play.run("press back"));
        Assert.Contains("scene: MainMenuScene", play.look());
    }

    [Fact]
    public void PlayOnTheMainMenuContinuesTheLevelInProgressThenTheNextOnceWon()
    {
        using var play = new Play();
        // Only the first two solution commands are played, which leaves B4 on B5, before returning
        // to the main menu.
        play.run("press levels", "press level-1", Play.win_level_1[0], Play.win_level_1[1], "press back", "press back", "press play");
        string screen = play.look();
        Assert.Contains("=digit-meadow-1", screen);
        Assert.Contains("normal~ B4 B5", screen);

        // The rest of the solution wins level 1, after which play on the main menu opens level 2.
        play.run(Play.win_level_1[2..]);
        play.run("wait 2", "press levels", "press back", "press play");
        Assert.Contains("=digit-meadow-2", play.look());
    }
}
