/*
 * These tests play levels through the Play host and check the text screen. They cover the campaign
 * levels in order, clicks and drags on a level, undo, restart and the camera, saving progress
 * across runs, playing a level from the editor, a debug level file, and the developer's rename
 * tool. The cell helper cuts a single board cell out of that screen, so assertions can compare a
 * cell's tile, mark and cards without depending on the rest of the layout.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Levels played through the host: the campaign levels, the moves and menus of a level,
/// verifying a level made in the editor, and the developer's tools.</summary>
public class GameSceneTests
{

    /// <summary>What look shows in a board cell: its tile, its mark and its cards, top first.</summary>
    private static string cell(string _screen, int _x, int _y)
    {
        // Each board cell is a fixed-width column under a header line of "x=N" labels, which is
        // the line after "board:".
        string[] lines = _screen.Split('\n');
        string header = lines[Array.FindIndex(lines, _l => _l.StartsWith("board:")) + 1];
        // The column width is the distance between the first two "x=" labels. For example, labels
        // at offsets 4 and 13 give a width of 9, and column 1 is then cut from offset 13 for 9
        // characters.
        int from = header.IndexOf($"x={_x} "), width = header.IndexOf("x=", header.IndexOf("x=") + 1) - header.IndexOf("x=");
        // The last line starting with "y=N " is taken as that row.
        string row = lines.Last(_l => _l.StartsWith($"y={_y} "));
        // A row that ends before the column begins yields an empty string. The last column is cut
        // short at the row's end.
        return row.Length <= from ? "" : row.Substring(from, Math.Min(width, row.Length - from)).Trim();
    }

    [Fact]
    public void TheCampaignLevelsAreWonOneAfterAnotherWithEveryTileType()
    {
        using var play = new Play();
        // Pressing play on the main menu opens the first meadow level.
        string screen = play.run("press play", "look");
        Assert.Contains("buttons: restart, back, undo (off), help", screen);
        Assert.Contains("digit(Clone)=digit-meadow-1", screen);
        Assert.Contains("hint-text", screen);
        Assert.Equal(("normal~ B5", "normal ??", "normal"), (cell(screen, 0, 0), cell(screen, 0, 1), cell(screen, 0, 2)));

        // Play.win_level_1 is the host's fixed solution for level 1.
        string heard = play.run(Play.win_level_1);
        Assert.Contains("[audio] event:/Sfx WinTile", heard);
        screen = play.look();
        Assert.Equal(("normal*", "normal*", "normal*"), (cell(screen, 1, 0), cell(screen, 1, 1), cell(screen, 1, 2)));
        Assert.Contains("panels: level-ui, level-complete", screen);
        Assert.Contains("pins: complete-score 5/5", screen);

        // The second level shows a blue colour tile and a plus number tile; its solution takes
        // three clicks and a wait.
        screen = play.run("press next", "look");
        Assert.Contains("digit(Clone)=digit-meadow-2", screen);
        Assert.DoesNotContain("hint-text", screen);
        Assert.Equal(("colour-blue~", "number-plus~"), (cell(screen, 1, 0), cell(screen, 2, 0)));
        play.run("click 1 1", "click 1 1", "click 2 0", "wait 3");
        screen = play.look();
        Assert.Equal("normal~ R5", cell(screen, 2, 0));
        Assert.Contains("pins: complete-score 5/5", screen);

        screen = play.run("press next", "look");
        // The third level has a shut gate keyed 0, a blocking P5 and a button keyed 0.
        Assert.Equal(("gate-0-shut", "blocking P5#", "button-0~"), (cell(screen, 1, 2), cell(screen, 0, 1), cell(screen, 2, 0)));
        // Moving the card from (1,0) onto the button opens the gate, and moving it back shuts it.
        Assert.Equal("gate-0-open", cell(play.run("click 1 0", "click 2 0", "look"), 1, 2));
        Assert.Equal("gate-0-shut", cell(play.run("click 2 0", "click 1 0", "look"), 1, 2));
        play.run("click 1 0", "click 2 0", "click 1 1", "click 1 1", "click 2 1", "wait 3");
        screen = play.look();
        Assert.Equal(("gate-0-open*", "normal~ R6"), (cell(screen, 1, 2), cell(screen, 2, 1)));
        Assert.Contains("buttons: restart, back, undo, levels, help", screen);
        // Winning the last campaign level shows game-complete instead of a next button, and adds a
        // levels button.
        Assert.Contains("game-complete \"Every level is done!\"", screen);
        Assert.Contains("pins: complete-score 3/3", screen);
    }

    [Fact]
    public void ClicksAndDragsRevealLiftAndDropAndARefusedDropGoesBack()
    {
        using var play = new Play();
        play.run("press play");
        // Clicking a face-up card lifts its top card, B4, and the cells around show the in-hand
        // mark.
        string screen = play.run("click 1 0", "look");
        Assert.Contains("in hand: B4", screen);
        Assert.Equal(("normal! B5", "normal!", "normal! G4"), (cell(screen, 0, 0), cell(screen, 1, 0), cell(screen, 2, 0)));
        Assert.Contains("CardDownCard", play.run("click 0 0"));
        // Dropping onto B5 and clicking the hidden (1,1) are heard as their own sounds; the click
        // turns R9 face up.
        Assert.Contains("CardReveal", play.run("click 1 1"));
        screen = play.look();
        Assert.Equal(("normal~ B4 B5", "normal~ R9"), (cell(screen, 0, 0), cell(screen, 1, 1)));

        // A whole stack goes only onto a card it stacks on, next to it; a single card not onto a face-down one.
        screen = play.run("drag 0 0 1 0 right", "look");
        Assert.Equal(("normal~ B4 B5", "normal~"), (cell(screen, 0, 0), cell(screen, 1, 0)));
        Assert.Contains("reminder-text \"A whole stack only goes onto a face-up card it can stack on.\"", screen);
        // (2,0) is two tiles from (0,0), so the whole stack is refused there even though it is
        // face up.
        Assert.Contains("reminder-text \"A whole stack only moves to a tile next to it.\"", play.run("click 0 0 right", "click 2 0", "look"));
        // A single card is refused onto the face-down (0,1), and B4 returns to (0,0).
        Assert.Equal(("normal~ B4 B5", "normal ??"), (cell(play.run("click 0 0", "click 0 1", "look"), 0, 0), cell(play.look(), 0, 1)));

        screen = play.run("drag 2 0 1 0", "look");
        Assert.Equal(("normal~", "normal~ G4"), (cell(screen, 2, 0), cell(screen, 1, 0)));
        // The whole stack B4 and B5 is accepted onto G4 next to it.
        screen = play.run("click 0 0 right", "click 1 0", "look");
        Assert.Equal(("normal~", "normal~ B4 B5 G4"), (cell(screen, 0, 0), cell(screen, 1, 0)));
    }

    [Fact]
    public void ColourAndNumberTilesChangeTheTopCardOnceAndUndoTakesBackAMove()
    {
        using var play = new Play();
        play.run("press play");
        play.run(Play.win_level_1);
        play.run("press next", "click 1 1");
        string screen = play.run("click 1 1", "click 1 0", "look");
        Assert.Equal(("normal~ B4", "normal"), (cell(screen, 1, 0), cell(screen, 1, 1)));
        // "undo" as a command and "press undo" on the button each take back the last drop onto the
        // colour tile and restore it.
        screen = play.run("undo", "look");
        Assert.Equal(("colour-blue~", "normal~ R4"), (cell(screen, 1, 0), cell(screen, 1, 1)));
        // After undo, the deck object found at grid (1,1) through its world position can be picked
        // up again.
        Assert.True(UnityEngine.Engine.scene_objects().Select(_g => _g.GetComponent<DeckObject>()).Single(_d => _d != null && BoardHelper.worldToGridPos(_d.transform.position) == new UnityEngine.Vector2Int(1, 1)).can_interact);
        play.run("click 1 1", "click 1 0");
        screen = play.run("press undo", "look");
        Assert.Equal(("colour-blue~", "normal~ R4"), (cell(screen, 1, 0), cell(screen, 1, 1)));

        play.run("click 1 1", "click 1 0", "click 1 0", "click 1 1");
        screen = play.run("click 1 1", "click 1 0", "look");
        Assert.Equal("normal~ B4", cell(screen, 1, 0));
        // Level 2 is won here with B5 on the plus tile at (2,0), after the undos.
        screen = play.run("click 1 0", "click 2 0", "wait 3", "look");
        Assert.Equal("normal~ B5", cell(screen, 2, 0));
        Assert.Contains("pins: complete-score 5/5", screen);
    }

    [Fact]
    public void ProgressIsKeptAfterEachMoveAndAWinOpensTheNextLevelForPlay()
    {
        using var first = new Play();
        // The first run makes one drop and never saves by command; the next run still sees it.
        first.run("press play", "click 1 0", "click 0 0");

        // A run between two others: the last one cleans the save folder up.
        Play second = first.again();
        string screen = second.run("press play", "look");
        Assert.Equal(("normal~ B4 B5", "normal~"), (cell(screen, 0, 0), cell(screen, 1, 0)));
        second.run("click 1 1", "click 1 1", "click 0 2", "wait 3");
        Assert.Contains("pins: complete-score 5/5", second.look());

        // After level 1 is won in the second run, a third run's play opens level 2.
        using var third = first.again();
        screen = third.run("press play", "look");
        Assert.Contains("digit(Clone)=digit-meadow-2", screen);
        Assert.Equal("colour-blue~", cell(screen, 1, 0));
    }

    [Fact]
    public void RestartBackAndTheCameraPansAndZoomsWithinTheBoard()
    {
        using var play = new Play();
        play.run("press play", "click 1 0", "click 0 0");
        // Restart puts both cards back as they were at the start. The camera sits at the board
        // centre with size 8.8.
        string screen = play.run("press restart", "look");
        Assert.Equal(("normal~ B5", "normal~ B4"), (cell(screen, 0, 0), cell(screen, 1, 0)));
        Assert.Contains("camera: (2.45, 2.45) size 8.8", screen);

        // Scrolling 2 lowers the size from 8.8 to 6.8, and dragging from row 2 to row 0 raises the
        // camera by one unit.
        Assert.Contains("camera: (2.45, 2.45) size 6.8", play.run("scroll 2", "look"));
        Assert.Contains("camera: (2.45, 3.45) size 6.8", play.run("drag 1 2 1 0", "look"));
        // Scrolling -10 would reach 16.8, but the size stops at 8.8, which is the level's starting
        // size.
        Assert.Contains("camera: (2.45, 2.45) size 8.8", play.run("scroll -10", "look"));

        Assert.Contains("scene: MainMenuScene", play.run("press back", "look"));
    }

    [Fact]
    public void ALevelMadeInTheEditorIsVerifiedNamedSavedAndTakenBackToTheEditor()
    {
        using var play = new Play();
        play.run("press editor", "click 0 1", "click 0 2", "click 1 0", "press open-cards", "press card-red", "press card-7", "click 0 1",
                 "press close-cards", "type level-name My Path", "press play");
        // Playing from the editor writes a preview image before the level starts.
        Assert.True(File.Exists(Path.Combine(play.folder, "Save", "PImage", "preview.png")));
        // Winning verifies the level, with a score of 3/3, and offers save-level and
        // back-to-editor.
        string screen = play.run("click 0 1", "click 0 1", "click 1 0", "wait 3", "look");
        Assert.Contains("buttons: restart, back-to-editor, undo, save-level, help", screen);
        Assert.Contains("pins: verified-score 3/3", screen);
        Assert.Contains("fields: level-name \"My Path\"", screen);

        // The first save asks plainly. Once saved, the dialog offers "Save as new" or override.
        screen = play.run("press save-level", "look");
        Assert.Contains("publish-text \"Save the level My Path?\", save-text \"Save\"", screen);
        Assert.DoesNotContain("override", screen);
        Assert.Contains("save-success \"Level Saved!\"", play.run("press save", "look"));
        screen = play.run("press save-level", "look");
        Assert.Contains("save-text \"Save as new\"", screen);
        // Overriding keeps a single file, whose name starts with the level name and an underscore,
        // and it loads back with a score of 3.
        Assert.Contains("save-success \"Level Saved!\"", play.run("press override", "look"));
        string[] saved = Directory.GetFiles(Path.Combine(play.folder, "Save", "UserCreatedLevels"));
        Assert.Equal("My Path_", Path.GetFileName(Assert.Single(saved)).Substring(0, 8));
        Assert.Equal(3, GameHandler.instance.save_handler.loadCreatedLevel(Path.GetFileNameWithoutExtension(saved[0])).level_score);

        // The one-letter name X turns save-level off. A name with a slash passes that check but
        // the save itself fails with an invalid-name error.
        Assert.Contains("save-level (off)", play.run("type level-name X", "look"));
        screen = play.run("type level-name My/Path", "press save-level", "press save", "look");
        Assert.Contains("save-fail \"Level failed to save or publish!\\nError: Level name invalid!\"", screen);

        // Back in the editor, the board played is shown again, with R7 still at (0,1).
        screen = play.run("press back-to-editor", "look");
        Assert.Contains("scene: LevelEditorScene", screen);
        Assert.Equal(("normal R7", "normal", "normal"), (cell(screen, 0, 1), cell(screen, 0, 2), cell(screen, 1, 0)));
    }

    [Fact]
    public void TheDebugLevelReplacesTheLevelPlayed()
    {
        // The third argument is a level file that replaces the level played. Lvl 3 shows its gate
        // instead of the first meadow level.
        using var play = new Play(false, null, Path.Combine(Play.assets, "Levels", "Lvl 3.lvl.bytes"));
        string screen = play.run("press play", "look");
        Assert.Equal("gate-0-shut", cell(screen, 1, 2));
        Assert.DoesNotContain("digit-meadow", screen);
    }

    [Fact]
    public void RenameLevelsSavesTheCampaignUnderItsNumbersOnlyInDevMode()
    {
        // Without dev mode, rename-levels only answers that it is a developer tool.
        using (var player = new Play())
            Assert.Contains("developer tool", player.run("rename-levels"));

        using var play = new Play(true);
        // In dev mode, the three campaign levels are written by number to the UnderConstruction
        // folder.
        Assert.Contains("saved 3 levels as Lvl 1 to Lvl 3", play.run("rename-levels"));
        string folder = Path.Combine(play.folder, "Assets", "Levels", "UnderConstruction");
        Assert.Equal(new[] { "Lvl 1.lvl.bytes", "Lvl 2.lvl.bytes", "Lvl 3.lvl.bytes" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(_f => _f));
    }
}
