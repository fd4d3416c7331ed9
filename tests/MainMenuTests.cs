/*
 * These tests drive the main menu through the Play host. They cover settings that persist into a
 * new run, French text in menus and editor errors, the sounds printed by the audio log with their
 * volumes, the help sections and card calculator with their video, and the flying bees with the
 * camera that follows them. Play.started holds what was printed as the run began. Each run returns
 * what happened during its commands.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The main menu, its settings, sounds and help menu, played through the host.</summary>
public class MainMenuTests
{
    /// <summary>
    /// Places a green 5 at (0,0) in the editor, so a test can see how cards are drawn.
    /// </summary>
    private static readonly string[] green_card_in_editor = { "press editor", "press open-cards", "press card-green", "press card-5", "click 0 0" };

    /// <summary>
    /// Returns an empty string when no line has the title, so a later Regex.Match simply fails.
    /// </summary>
    private static string lineOf(string _screen, string _title) => _screen.Split('\n').FirstOrDefault(_l => _l.StartsWith(_title + ":")) ?? "";

    [Fact]
    public void SettingsAreKeptByANewRunAndReachTheSoundScreenAndCards()
    {
        using var play = new Play();
        play.run("set language fr", "set music 40", "set screen windowed", "set spiders off");

        // A new run in the same folder starts the music at the saved volume and shows the saved
        // screen mode and language.
        using var again = play.again();
        Assert.Contains("[audio] start event:/Music volume 0.3", again.started);
        string screen = again.run("press settings", "look");
        Assert.Contains("screen: Windowed", screen);
        Assert.Contains("screen-mode \"Fenêtré\" of Plein écran|Fenêtre sans bordure|Fenêtré", screen);
        Assert.Contains("language \"Français\" of English|Français", screen);

        again.run(green_card_in_editor);
        // With spiders off, the editor's card is drawn without decoration.
        Assert.Contains("without decoration: G5", again.look());
    }

    [Fact]
    public void FrenchChangesTheDropdownsTitleHelpAndEditorErrors()
    {
        using var play = new Play();
        // Switching to French after opening help also changes the dropdowns, the title image and
        // the help text.
        play.run("press settings", "press help", "set language fr");
        string screen = play.look();
        Assert.Contains("screen-mode \"Plein écran\"", screen);
        Assert.Contains("language \"Français\"", screen);
        Assert.Contains("title=level-meadow-fr", screen);
        Assert.Contains("help-core-text \"Ouvrez un chemin", screen);

        play.run(Play.card_on_colour_tile);
        Assert.Contains("error \"Cette case ne peut pas porter de carte.\"", play.look());
    }

    [Fact]
    public void MenuSoundsAndButtonsArePrintedWithTheVolumeInForce()
    {
        using var play = new Play();
        Assert.Contains("[audio] event:/Ambience A_Menus = 0.99", play.started);
        // The menu music's global parameter at start is only checked to lie between 2 and 5.
        Assert.Matches(@"\[audio\] global Music = [2-5]", play.started);

        // With master at 100 and sfx at 50, sounds are heard at volume 0.5, while the meadow
        // ambience stays at 1.
        Assert.Contains("[audio] event:/Sfx BeeClick = 0.99 (volume 0.5)", play.run("set master 100", "set sfx 50", "click bee"));
        string heard = play.run("press levels");
        Assert.Contains("[audio] event:/Sfx ButtonClick = 0.99 (volume 0.5)", heard);
        Assert.Contains("[audio] event:/Ambience A_Meadow = 0.99 (volume 1)", heard);
    }

    [Fact]
    public void HelpSectionsSwitchAndTheCardCalculatorListsWhatYourCardGoesOn()
    {
        using var play = new Play();
        string screen = play.run("press help", "press help-cards", "look");
        Assert.DoesNotContain("help-core-text", screen);
        // The help card shows a random card, so the expected list is derived from it. A blue n
        // goes on n-1, a red n on n+1, and any other colour on n. For example, red 4 expects four
        // cards numbered 5, one of each colour, and a result below 0 or above 13 expects none.
        Match your = Regex.Match(lineOf(screen, "cards"), @"your-card background=card-(\w+) number=number-(\d+)");
        string colour = your.Groups[1].Value;
        int n = int.Parse(your.Groups[2].Value);
        int goes_on = colour == "blue" ? n - 1 : colour == "red" ? n + 1 : n;
        var expected = goes_on < 0 || goes_on > 13 ? new string[0]
            : new[] { "blue", "red", "green", "purple" }.Select(_c => $"background=card-{_c} number=number-{goes_on}").ToArray();
        Assert.Equal(expected, Regex.Matches(lineOf(screen, "cards"), @"goes-on-card\(Clone\) (\S+ [^\s,]+)").Select(_m => _m.Groups[1].Value));

        // After 3.5 seconds the help video has played once and stopped. 1.5 seconds later it is
        // playing a second time.
        Assert.Contains("help-video paused (played 1x)", play.run("wait 3.5", "look"));
        Assert.Contains("help-video playing (played 2x)", play.run("wait 1.5", "look"));

        screen = play.run("press help-decks", "look");
        Assert.Contains("help-deck-text", screen);
        Assert.DoesNotContain("your-card", screen);
        screen = play.run("press help-cards", "look");
        // Returning to the card section draws a new card and plays the video again.
        Assert.DoesNotContain(your.Value, screen);
        Assert.Contains("help-video playing (played 3x)", screen);
    }

    [Fact]
    public void BeesFlyAndTheFollowingCameraCentresAndGrows()
    {
        using var play = new Play();
        string before = lineOf(play.look(), "bees");
        string screen = play.run("wait 1", "look");
        Assert.NotEqual(before, lineOf(screen, "bees"));
        // While a bee flies, the follow camera has size 2 and stays within 0.1 of the bee's x.
        Match bee = Regex.Match(screen, @"cinematic-bee \(([-\d.]+), ([-\d.]+)\)"), camera = Regex.Match(screen, @"follow-camera \(([-\d.]+), ([-\d.]+)\) size 2");
        Assert.True(camera.Success);
        Assert.InRange(float.Parse(camera.Groups[1].Value, CultureInfo.InvariantCulture) - float.Parse(bee.Groups[1].Value, CultureInfo.InvariantCulture), -0.1f, 0.1f);

        // Twelve seconds later the camera is back at (0,0) with size 5, and the bee is near x 3.1.
        screen = play.run("wait 12", "look");
        Assert.Contains("follow-camera (0, 0) size 5", screen);
        Assert.Matches(@"cinematic-bee \(3\.1\d, -0\.\d+\)", screen);
        Assert.Contains("demo-banner=demo-banner", play.run("press settings", "look"));
    }
}
