/*
 * Plays the engine's running game for a player who types commands. The constructor resets the
 * engine, sets the save and asset folders, registers the four scenes by name, runs Boot and loads
 * the main menu. execute reads one command line at a time. It acts through Player (pointer,
 * buttons, keys) or directly on shown buttons and input fields, then lets the game run
 * settle_seconds after most commands. Errors from bad arguments are printed and the loop goes on.
 * Exceptions from handlers reached by direct presses and typing are logged, not thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Plays the engine's part: boots the persistent objects, builds each scene the game names when it is
/// loaded, runs frames at a fixed step, and turns typed commands into the player's mouse and keys.
/// </summary>
public class Host
{
    /// <summary>Game time each command is given to play out, as a player's pace would.</summary>
    public const float settle_seconds = 1f;

    /// <summary>
    /// Its only use here is to allow rename-levels.
    /// </summary>
    public readonly bool dev;
    /// <summary>
    /// Boot and the scenes bind its actions; commands drive it.
    /// </summary>
    internal readonly Player player = new Player();
    /// <summary>The level file given with --debug-level: LevelController's debug level, which every
    /// level played but one from the editor is replaced by.</summary>
    public readonly TextAsset debug_level;

    /// <summary>
    /// The debug level is read before Engine.reset. The paths are set before Boot reads the Levels
    /// folder, and the scenes are registered before any is loaded. A missing debug file makes
    /// File.ReadAllBytes throw here.
    /// </summary>
    public Host(string _save_folder, bool _dev = false, string _assets_folder = null, string _debug_level = null)
    {
        dev = _dev;
        // The name keeps .lvl but drops .bytes, so x.lvl.bytes becomes x.lvl.
        if (_debug_level != null) debug_level = new TextAsset(File.ReadAllBytes(_debug_level)) { name = Path.GetFileName(_debug_level).Replace(".bytes", "") };
        Engine.reset();
        Application.persistentDataPath = Path.GetFullPath(_save_folder);
        Application.dataPath = Path.GetFullPath(_assets_folder ?? "Assets");
        // The save folder exists before the game runs.
        Directory.CreateDirectory(Application.persistentDataPath);
        Engine.addScene("MainMenuScene", () => MainMenuScene.build(this));
        Engine.addScene("LevelSelectionScene", () => LevelSelectionScene.build(this));
        Engine.addScene("GameScene", () => GameScene.build(this));
        Engine.addScene("LevelEditorScene", () => LevelEditorScene.build(this));
        Engine.build(() => Boot.build(player));
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenuScene");
        // The main menu gets one settle interval before the first command.
        Engine.wait(settle_seconds);
    }

    public const string help = @"commands:
  look                          what the screen shows
  press <button>                press a button shown on screen, by its name
  type <field> <text>           type a text into an input field and confirm it
  click <x> <y> [right]         click a board cell with the left (or right) mouse button
  click <thing> [right]         click a thing look lists by name and position (a bee)
  drag <x> <y> <x2> <y2> [right] press on a cell, drag to another and let go
  point <x> <y>                 move the mouse over a cell
  scroll <amount>               turn the mouse wheel (positive zooms in)
  undo                          the undo key
  wait <seconds>                let the game run
  set <setting> <value>         the settings screen: master|music|ambience|sfx 0-100, language en|fr,
                                screen fullscreen|borderless|windowed, spiders|tutorial|advice on|off
  rename-levels                 (--dev) save every campaign level as ""Lvl N"" into Assets/Levels/UnderConstruction/
  quit";

    /// <summary>Runs one typed command; false once the player quits.</summary>
    public bool execute(string _line)
    {
        // Repeated spaces are dropped, so "click  2 3" splits as click, 2, 3. A blank line does
        // nothing.
        string[] words = _line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try
        {
            // Only the command word is case-insensitive; the arguments are kept as typed.
            switch (words[0].ToLowerInvariant())
            {
                // Commands that only read or print, or that wait themselves, return here and skip
                // the settle wait below.
                case "quit": case "exit": return false;
                case "help": Console.WriteLine(help); return true;
                case "look": Console.Write(Look.screen()); return true;
                case "wait": Engine.wait(number(words, 1)); return true;
                case "press": pressButton(string.Join(" ", words.Skip(1))); break;
                case "type": typeInto(words[1], string.Join(" ", words.Skip(2))); break;
                case "point": player.point(screenOf(cell(words, 1))); break;
                // If words[1] is an integer, the target is cell (words[1], words[2]) and the
                // button word is words[3]. Otherwise words[1] is a thing's name and the button
                // word is words[2]. For example, "click 2 3 right" clicks cell (2, 3) with the
                // right button.
                case "click": bool on_cell = int.TryParse(words[1], out _); click(on_cell ? screenOf(cell(words, 1)) : screenOf(words[1]), button(words, on_cell ? 3 : 2)); break;
                case "drag": drag(cell(words, 1), cell(words, 3), button(words, 5)); break;
                case "scroll": player.scroll(number(words, 1)); break;
                case "undo": player.key("Undo"); break;
                // A missing value reaches SettingsScreen.set as an empty string.
                case "set": SettingsScreen.set(words[1], words.Length > 2 ? words[2] : ""); break;
                case "rename-levels": renameLevels(); return true;
                default: Console.WriteLine($"unknown command '{words[0]}' (help lists them)"); return true;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            // Missing arguments, bad numbers and the not-found errors thrown below are reported
            // here, and the loop goes on without the settle wait. Any other exception propagates.
            Console.WriteLine($"could not do '{_line.Trim()}': {e.Message}");
            return true;
        }
        // Only pointer, key, button, typing and settings commands reach this wait.
        Engine.wait(settle_seconds);
        return true;
    }

    /// <summary>The developer's tool: the campaign levels saved again under their numbers.</summary>
    private void renameLevels()
    {
        if (!dev) { Console.WriteLine("rename-levels is a developer tool: start with --dev"); return; }
        // The GameHandler's levels field, the one Boot filled.
        var levels = (SO_LevelLoader)Make.get(GameHandler.instance, "levels");
        levels.renameAllLevelToNumber();
        Console.WriteLine($"saved {levels.Count} levels as Lvl 1 to Lvl {levels.Count} in Assets/Levels/UnderConstruction/");
    }

    /// <summary>
    /// Uses the invariant culture, so 0.5 parses the same whatever the system locale.
    /// </summary>
    private static float number(string[] _words, int _at) => float.Parse(_words[_at], CultureInfo.InvariantCulture);
    private static Vector2Int cell(string[] _words, int _at) => new Vector2Int(int.Parse(_words[_at]), int.Parse(_words[_at + 1]));
    /// <summary>
    /// Only a word starting with a lowercase r selects the right button. Anything else, or no word
    /// at all, gives the left button.
    /// </summary>
    private static PointerEventData.InputButton button(string[] _words, int _at)
        => _words.Length > _at && _words[_at].StartsWith("r") ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left;

    /// <summary>The screen point over the middle of a board cell.</summary>
    private static Vector2 screenOf(Vector2Int _cell)
    {
        // Without a main camera, the command fails with an ArgumentException, which execute
        // reports.
        Camera camera = Camera.main ?? throw new ArgumentException("no camera shows a board here");
        return camera.WorldToScreenPoint(BoardHelper.gridToWorldPos(_cell));
    }

    /// <summary>The screen point over a shown world object with a collider, found by its name.</summary>
    private static Vector2 screenOf(string _thing)
    {
        // The first shown object with that exact name and a 2D collider.
        GameObject go = Engine.scene_objects().FirstOrDefault(_g => _g.name == _thing && Look.shown(_g) && _g.GetComponent<Collider2D>() != null)
                        ?? throw new ArgumentException($"nothing called '{_thing}' can be clicked here");
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    /// <summary>
    /// One frame runs after pointing and one after pressing, so hover, press and release land in
    /// separate frames.
    /// </summary>
    private void click(Vector2 _screen, PointerEventData.InputButton _button)
    {
        player.point(_screen);
        Engine.frame();
        player.press(_button);
        Engine.frame();
        player.release(_button);
    }

    private void drag(Vector2Int _from, Vector2Int _to, PointerEventData.InputButton _button)
    {
        // Both screen points are worked out first, so a bad cell fails before anything is pressed.
        Vector2 start = screenOf(_from), end = screenOf(_to);
        player.point(start);
        Engine.frame();
        player.press(_button);
        Engine.wait(0.3f);
        // Twenty steps at i/20, from 0.05 to exactly 1, with one frame each. The 0.3 s waits hold
        // the press still before the move and after arriving.
        for (int i = 1; i <= 20; i++)
        {
            player.point(Vector2.Lerp(start, end, i / 20f));
            Engine.frame();
        }
        Engine.wait(0.3f);
        player.release(_button);
    }

    /// <summary>
    /// Matches Look's shown name, not the raw object name, among shown objects. The error message
    /// lowercases the type, as in "no button called 'x'".
    /// </summary>
    private static T shownByName<T>(string _name) where T : Component
        => Engine.scene_objects().Where(_g => Look.nameOf(_g) == _name && Look.shown(_g)).Select(_g => _g.GetComponent<T>()).FirstOrDefault(_c => _c != null)
           ?? throw new ArgumentException($"no {typeof(T).Name.ToLower()} called '{_name}' is on screen");

    private void pressButton(string _name)
    {
        Button b = shownByName<Button>(_name);
        // A disabled or non-interactable button is reported, and the click is still sent to it.
        if (!b.IsInteractable() || !b.enabled) Console.WriteLine($"'{_name}' cannot be pressed now");
        // A left click at the player's current pointer position.
        asEngine(() => b.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = player.pointer }));
    }

    /// <summary>Runs the game's handlers as the engine's event system does: what they throw is logged.</summary>
    private static void asEngine(Action _handlers)
    {
        // Exceptions from game handlers are logged, not thrown, so they never reach execute's
        // catch.
        try { _handlers(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    private void typeInto(string _name, string _text)
    {
        TMP_InputField field = shownByName<TMP_InputField>(_name);
        // A field that takes no input is an argument error, which execute reports.
        if (!field.IsInteractable()) throw new ArgumentException($"'{_name}' does not take input now");
        asEngine(() =>
        {
            field.text = _text;
            // Setting the text and then invoking onEndEdit with it plays out typing and
            // confirming.
            field.onEndEdit.Invoke(_text);
        });
    }
}
