/*
 * Reads the running scene into a text report: the scene and screen, the cameras, one line per kind
 * of shown UI element, and then a grid of the board built from sprite renderers. UI components are
 * gathered through all, which keeps only those that shown accepts, while sprites are judged by
 * seen, an alpha above 0.05. Lines with nothing to list are left out. board adds nothing when it
 * finds no tile, marker or card.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// What the screen would show, read from the scene's renderers and UI components: the visible
/// panels, buttons (and whether they can be pressed), texts, fields, images, and the board as a
/// grid of cells, each with its tile and its cards, top card first.
/// </summary>
static class Look
{
    /// <summary>
    /// Prints at most two decimals with a dot whatever the locale: 2 becomes "2", 1.5 becomes "1.5"
    /// and 0.333 becomes "0.33".
    /// </summary>
    private static string f(float _v) => _v.ToString("0.##", CultureInfo.InvariantCulture);

    /// <summary>Shown: active, and no canvas group above it (itself included) is faded out.</summary>
    public static bool shown(GameObject _go)
    {
        // An inactive object, or an inactive parent, hides it at once.
        if (_go == null || !_go.activeInHierarchy) return false;
        // A page slid sideways by half the 1920 wide canvas or more lies off the screen.
        if (_go.transform is RectTransform && Mathf.Abs(_go.transform.position.x) >= 960) return false;
        // The walk covers the object and every parent. Only an enabled CanvasGroup with alpha
        // below 0.01 hides it; a disabled group does not count.
        for (Transform t = _go.transform; t != null; t = t.parent)
            if (t.GetComponents<CanvasGroup>().Any(_g => _g.enabled && _g.alpha < 0.01f)) return false;
        return true;
    }

    /// <summary>What the player calls a button by: its name, and the number its digit images show (level-12).</summary>
    public static string nameOf(GameObject _go)
    {
        // "(Clone)" is stripped so instances of a prefab report the prefab's name.
        string name = _go.name.Replace("(Clone)", "");
        if (_go.GetComponent<Button>() == null) return name;
        // Takes the last character of each shown digit sprite, in child order: sprites "digit-1"
        // then "digit-2" under a "level" button give "level-12". Hidden digits are skipped.
        string digits = string.Concat(_go.GetComponentsInChildren<Image>().Where(_i => digit(_i) && shown(_i.gameObject)).Select(_i => _i.sprite.name[^1]));
        return digits == "" ? name : name + "-" + digits;
    }

    private static bool digit(Image _i) => _i.sprite != null && _i.sprite.name.StartsWith("digit-");

    /// <summary>Score pins: a "pin-lit" image is lit once it has grown to its full size.</summary>
    private static string pins(IEnumerable<Image> _lit) => $"{_lit.Count(_i => _i.transform.localScale.x > 0.99f)}/{_lit.Count()}";

    /// <summary>
    /// Only the lit part of a pin is matched. The socket, named "pin", is filtered out separately
    /// in screen.
    /// </summary>
    private static bool pin(Image _i) => _i.sprite != null && _i.sprite.name == "pin-lit";

    /// <summary>
    /// Every component of type T on the scene's objects, kept only where its object passes shown.
    /// </summary>
    private static IEnumerable<T> all<T>() where T : Component
        => Engine.scene_objects().SelectMany(_g => _g.GetComponents<T>()).Where(_c => shown(_c.gameObject));

    public static string screen()
    {
        var s = new StringBuilder();
        s.AppendLine("scene: " + SceneManager.GetActiveScene().name);
        s.AppendLine($"screen: {Screen.fullScreenMode} {Screen.width}x{Screen.height}");
        Camera camera = Camera.main;
        if (camera != null) s.AppendLine($"camera: ({f(camera.transform.position.x)}, {f(camera.transform.position.y)}) size {f(camera.orthographicSize)}");
        // The main camera is already reported above. "UI Camera" and disabled cameras are left
        // out.
        line(s, "other cameras", all<Camera>().Where(_c => _c != camera && _c.enabled && _c.gameObject.name != "UI Camera")
                                              .Select(_c => $"{_c.gameObject.name} ({f(_c.transform.position.x)}, {f(_c.transform.position.y)}) size {f(_c.orthographicSize)}"));
        // The "Transition" group is skipped, and a panel that takes no input is marked.
        line(s, "panels", all<CanvasGroup>().Where(_g => _g.gameObject.name != "Transition").Select(_g => _g.gameObject.name + (_g.interactable ? "" : " (no input)")));
        // A button lists its lit and total pins when it has any, and is marked off when it is
        // disabled or not interactable.
        line(s, "buttons", all<Button>().Select(_b => nameOf(_b.gameObject) + (_b.GetComponentsInChildren<Image>().Where(pin).ToList() is var p && p.Count > 0 ? " pins " + pins(p) : "")
                                                      + (_b.IsInteractable() && _b.enabled ? "" : " (off)")));
        // Pins outside buttons are grouped by their grandparent, since the lit image sits in its
        // socket and the socket in the score block. This gives, for example, "meadow-score 2/3".
        line(s, "pins", all<Image>().Where(_i => pin(_i) && _i.GetComponentInParent<Button>() == null).GroupBy(_i => _i.transform.parent.parent)
                                    .Select(_g => $"{_g.Key.name} {pins(_g)}"));
        // Empty texts are skipped, and newlines are written as \n so each text stays on this one
        // line.
        line(s, "texts", all<TMP_Text>().Where(_t => _t.text != "").Select(_t => $"{_t.gameObject.name} \"{_t.text.Replace("\n", "\\n")}\""));
        line(s, "fields", all<TMP_InputField>().Select(_i => $"{_i.gameObject.name} \"{_i.text}\""));
        // A dropdown whose value is outside its options shows an empty choice.
        line(s, "dropdowns", all<TMP_Dropdown>().Select(_d => $"{_d.gameObject.name} \"{(_d.options.Count > _d.value ? _d.options[_d.value].text : "")}\" of {string.Join("|", _d.options.Select(_o => _o.text))}"));
        // A card shown in the UI is its images under one object: its background and number tell it.
        List<Image> images = all<Image>().Where(_i => _i.sprite != null && _i.sprite.name != "button" && _i.sprite.name != "input" && _i.sprite.name != "pin" && !pin(_i)
                                                      && !(digit(_i) && _i.GetComponentInParent<Button>() != null)).ToList();
        // A UI card is any parent holding both a "number" and a "background" image. Its images are
        // then reported together on the cards line and left out of images.
        List<Transform> ui_cards = images.Where(_i => _i.gameObject.name == "number" && _i.transform.parent != null).Select(_i => _i.transform.parent)
                                         .Where(_c => images.Any(_i => _i.transform.parent == _c && _i.gameObject.name == "background")).ToList();
        line(s, "cards", ui_cards.Select(_c => _c.gameObject.name + " " + string.Join(" ", images.Where(_i => _i.transform.parent == _c && _i.gameObject.name is "background" or "number")
                                                                                                 .Select(_i => $"{_i.gameObject.name}={_i.sprite.name}"))));
        line(s, "images", images.Where(_i => !ui_cards.Contains(_i.transform.parent)).Select(_i => $"{_i.gameObject.name}={_i.sprite.name}"));
        line(s, "videos", all<VideoPlayer>().Select(_v => $"{_v.gameObject.name} {(_v.isPlaying ? "playing" : "paused")} (played {_v.playCount}x)"));
        // Bees are sprite renderers, so seen decides them rather than shown.
        line(s, "bees", Engine.scene_objects().SelectMany(_g => _g.GetComponents<SpriteRenderer>()).Where(_r => seen(_r) && _r.sprite.name == "bee")
                                .Select(_r => $"{_r.gameObject.name} ({f(_r.transform.position.x)}, {f(_r.transform.position.y)})"));
        s.Append(board());
        return s.ToString();
    }

    private static void line(StringBuilder _s, string _title, IEnumerable<string> _items)
    {
        List<string> items = _items.ToList();
        if (items.Count > 0) _s.AppendLine($"{_title}: {string.Join(", ", items)}");
    }

    /// <summary>
    /// Nearly transparent sprites, at 5% alpha or less, count as not seen.
    /// </summary>
    private static bool seen(SpriteRenderer _r) => _r.enabled && _r.sprite != null && _r.color.a > 0.05f && _r.gameObject.activeInHierarchy;

    private static Vector2Int cellOf(Vector3 _pos) => BoardHelper.worldToGridPos(_pos);

    /// <summary>
    /// One board cell. cards keeps each card's sorting order so the top card can be printed first.
    /// </summary>
    private class Cell
    {
        public string tile = "", mark = "";
        public List<(int order, string card)> cards = new List<(int, string)>();
    }

    /// <summary>The board as a grid: a tile ("+" where a tile can be added), a highlight (~ can be
    /// reached, ! can take what is lifted), and its cards top first (?? face down, # webbed).</summary>
    private static string board()
    {
        // at creates a cell the first time a position in it is met, so only cells with something
        // seen appear.
        var cells = new Dictionary<Vector2Int, Cell>();
        var hand = new List<(int order, string card)>();
        var undecorated = new List<string>();
        Cell at(Vector3 _pos) => cells.TryGetValue(cellOf(_pos), out Cell c) ? c : cells[cellOf(_pos)] = new Cell();
        List<SpriteRenderer> renderers = Engine.scene_objects().SelectMany(_g => _g.GetComponents<SpriteRenderer>()).Where(seen).ToList();

        foreach (SpriteRenderer r in renderers)
        {
            string name = r.sprite.name;
            // Several renderers can share a cell: the tile and the mark are kept apart, and a
            // later renderer of the same kind overwrites an earlier one.
            if (name == "add-space") at(r.transform.position).tile = "+";
            else if (name.StartsWith("tile-")) at(r.transform.position).tile = name.Substring(5);
            else if (name == "outline-tile-active") at(r.transform.position).mark = r.color.a > 0.9f ? "!" : r.color.a > 0.3f ? "~" : "";
            else if (name.StartsWith("win-")) at(r.transform.position).mark = "*";
            else if (name.StartsWith("card-") && r.transform.parent?.parent != null)
            {
                // The card object is the grandparent of its card sprite, and its number and web
                // sprites are searched under it.
                Transform card = r.transform.parent.parent;
                SpriteRenderer number = card.GetComponentsInChildren<SpriteRenderer>().FirstOrDefault(_n => seen(_n) && _n.sprite.name.StartsWith("number-"));
                bool webbed = card.GetComponentsInChildren<SpriteRenderer>().Any(_w => seen(_w) && (_w.sprite.name == "web" || _w.sprite.name == "tangle"));
                // The label is the letter right after "card-" in upper case, followed by the
                // number sprite's name after "number-". A card sprite with "g" after "card-" and
                // "number-12" give "G12". A card back, or a card with no number shown, gives "??",
                // and a web or tangle adds "#".
                string label = (name == "card-back" || number == null ? "??" : char.ToUpper(name[5]) + number.sprite.name.Substring(7)) + (webbed ? "#" : "");
                // Face-up cards with no shown "decoration" child are collected for the last line.
                if (name != "card-back" && !card.GetComponentsInChildren<SpriteRenderer>().Any(_d => seen(_d) && _d.gameObject.name == "decoration"))
                    undecorated.Add(label);
                // A card without a SortingGroup counts as order 0.
                int order = card.GetComponent<SortingGroup>()?.sortingOrder ?? 0;
                SortingGroup deck = card.parent?.GetComponent<SortingGroup>();
                // A card whose parent sorts in the "PickedUp" layer goes to the hand instead of a
                // grid cell.
                if (deck != null && deck.sortingLayerName == "PickedUp") hand.Add((order, label));
                else at(card.position).cards.Add((order, label));
            }
        }
        if (cells.Count == 0 && hand.Count == 0) return "";

        var s = new StringBuilder();
        // These bounds come from cells only: a board with nothing but cards in hand would reach
        // Min on an empty set.
        int min_x = cells.Keys.Min(_c => _c.x), max_x = cells.Keys.Max(_c => _c.x), min_y = cells.Keys.Min(_c => _c.y), max_y = cells.Keys.Max(_c => _c.y);
        string text(Vector2Int _p) => cells.TryGetValue(_p, out Cell c)
            ? (c.tile + c.mark + " " + string.Join(" ", c.cards.OrderByDescending(_c => _c.order).Select(_c => _c.card))).Trim() : "";
        // Columns are as wide as the longest cell text plus 2, and never narrower than 6.
        int width = Math.Max(6, cells.Keys.Select(_p => text(_p).Length).DefaultIfEmpty(0).Max() + 2);
        s.AppendLine("board:");
        s.AppendLine("      " + string.Concat(Enumerable.Range(min_x, max_x - min_x + 1).Select(_x => ("x=" + _x).PadRight(width))));
        // Rows print from the highest y down, so up on the board is up in the text. Empty cells
        // show ".".
        for (int y = max_y; y >= min_y; y--)
            s.AppendLine(("y=" + y).PadRight(6) + string.Concat(Enumerable.Range(min_x, max_x - min_x + 1).Select(_x => (text(new Vector2Int(_x, y)) is string t && t != "" ? t : ".").PadRight(width))).TrimEnd());
        // Cards in hand are listed top first, by sorting order.
        if (hand.Count > 0) s.AppendLine("in hand: " + string.Join(" ", hand.OrderByDescending(_c => _c.order).Select(_c => _c.card)));
        if (undecorated.Count > 0) s.AppendLine("without decoration: " + string.Join(" ", undecorated));
        return s.ToString();
    }
}
