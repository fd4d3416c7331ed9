/*
 * These tests drive the level editor through the Play host with text commands such as "press
 * name", "click x y" and "type field text", then read the text screen that look returns. Clicks
 * just outside the current board add tiles there. Tile, key and card palettes are chosen by
 * opening a panel and pressing an entry before clicking a cell. The save tests check the real
 * files written under play.folder.
 */
using System.IO;
using Xunit;

/// <summary>The level editor, played through the host: growing a board, tiles, cards, errors, save and load.</summary>
public class EditorTests
{
    /// <summary>A 2 by 3 board with a card in the middle row: playable.</summary>
    private static readonly string[] playable_board =
        { "press editor", "click 0 1", "click 0 2", "click 1 0", "click 1 1", "press open-cards", "press card-red", "press card-4", "click 0 1", "press close-cards" };

    /// <summary>
    /// The clicks at (-1,0) and (0,-1) lie outside the starting board and grow it.
    /// </summary>
    [Fact]
    public void TheBoardGrowsFromItsEdgeAndTakesEveryTileTypeAndACard()
    {
        using var play = new Play();
        play.run("press editor", "press open-tiles", "press tile-green", "click 1 0", "press tile-minus", "click -1 0", "press tile-blocking", "click 0 1",
                 "press close-tiles", "press open-keys", "press button-3", "click 0 -1", "press gate-13", "click 1 1", "press close-keys",
                 "press open-cards", "press card-purple", "press card-12", "click 0 1");
        string screen = play.look();

        Assert.Contains("colour-green", screen);
        Assert.Contains("number-minus", screen);
        Assert.Contains("blocking P12", screen);
        Assert.Contains("button-3", screen);
        // The screen shows the gate placed with gate-13 as gate-3-open.
        Assert.Contains("gate-3-open", screen);
        Assert.Contains("normal", screen);
    }

    [Fact]
    public void ACardOnAColourTileAndASecondButtonOfOneKeyShowTheirErrors()
    {
        using var play = new Play();
        // Play.card_on_colour_tile places a card on a colour tile, which the editor refuses with
        // an error.
        play.run(Play.card_on_colour_tile);
        Assert.Contains("error \"This tile cannot hold a card.\"", play.look());

        // A second button with key 2 is added at (0,2) after one at (0,1).
        play.run("press close-cards", "press open-keys", "press button-2", "click 0 1", "click 0 2");
        Assert.Contains("error \"There is already a button with this key.\"", play.look());
    }

    [Fact]
    public void PlayAndSaveStayOffUntilTheBoardIsPlayable()
    {
        using var play = new Play();
        // The first five commands place tiles but no card, so play and save stay off until the red
        // 4 is placed.
        play.run(playable_board[..5]);
        Assert.Contains("play (off), save (off)", play.look());
        play.run(playable_board[5..]);
        Assert.Contains("play, save,", play.look());
    }

    [Fact]
    public void ASavedLevelIsWrittenUnderItsNameAndAuthorAndLoadsBackByName()
    {
        using var play = new Play();
        play.run(playable_board);
        play.run("type level-name Pond", "press save");
        // The saved file is named level name, underscore, OS user name, with a .lvl extension, in
        // Save/UserCreatedLevels.
        string file = Path.Combine(play.folder, "Save", "UserCreatedLevels", $"Pond_{System.Environment.UserName}.lvl");
        Assert.True(File.Exists(file));

        // Reopening the editor starts from an empty board, so R4 appears again only after typing
        // the saved name into load-name.
        play.run("press back", "press editor");
        Assert.DoesNotContain("R4", play.look());
        play.run($"type load-name Pond_{System.Environment.UserName}");
        string screen = play.look();
        Assert.Contains("level-name \"Pond\"", screen);
        Assert.Contains("normal R4", screen);
    }

    [Fact]
    public void TheDevSaveWritesTheLevelForTheCampaignFolder()
    {
        // In dev mode the save goes to Assets/Levels/UnderConstruction as name.lvl.bytes instead
        // of the user folder.
        using var play = new Play(_dev: true);
        play.run(playable_board);
        play.run("type level-name Lvl 9", "press save");
        Assert.True(File.Exists(Path.Combine(play.folder, "Assets", "Levels", "UnderConstruction", "Lvl 9.lvl.bytes")));
    }
}
