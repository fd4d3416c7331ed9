/*
 * Builds, once, the objects that outlive every scene and the assets they carry; Host passes build
 * to Engine.build. build attaches each handler component to a fresh object and hands it its values
 * as (field name, value) pairs. levelLoader and spriteSet make the ScriptableObjects for the game
 * and sprite handlers. spriteSet also adds one localized level image per region and language to
 * the LevelImages table. It stores that same table name and the same region-name keys in the
 * sprite set's fields, so the two stay in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FMODUnity;
using GaldeRex;
using UnityEngine;
using UnityEngine.Localization.Settings;
using static Make;

/// <summary>
/// The first scene: the objects that live through every scene, with the assets they hold (the
/// campaign levels and the sprite set, every sprite a named blank placeholder).
/// </summary>
static class Boot
{
    /// <summary>
    /// The order matters: spriteSet casts index c to CardColours, so colours[1] names the sprites
    /// of (CardColours)1, and the colour-change tiles follow this order too.
    /// </summary>
    public static readonly string[] colours = { "blue", "red", "green", "purple" };
    /// <summary>
    /// Every Regions value, read from the enum again on each use, in declaration order.
    /// </summary>
    public static IEnumerable<Regions> regions => Enum.GetValues(typeof(Regions)).Cast<Regions>();
    /// <summary>
    /// Used inside sprite names; the localization keys keep the unchanged ToString form.
    /// </summary>
    public static string lower(this Regions _region) => _region.ToString().ToLower();

    public static void build(Player _player)
    {
        GameObject game = obj("GameHandler");
        // The campaign list is read from disk once, here, and stored in the game handler's levels
        // field.
        add<GameHandler>(game, ("levels", levelLoader()));

        add<SpriteHandler>(obj("SpriteHandler"), ("sprite_handler", spriteSet()));

        // Three FMOD loops, each given by event path: music, ambience and sound effects.
        add<AudioHandler>(obj("AudioHandler"), ("MusicLoop", new EventReference { Path = "event:/Music" }),
                          ("AtmoLoop", new EventReference { Path = "event:/Ambience" }), ("SfxLoop", new EventReference { Path = "event:/Sfx" }));

        GameObject input = obj("InputHandler");
        add<InputHandler>(input);
        // The receiver shares the InputHandler's object. The bindings send the player's pointer
        // moves and clicks from Host commands to it, and GameScene binds Click to its camera as
        // well.
        PlayerInputReciever reciever = add<PlayerInputReciever>(input);
        _player.bind("Point", reciever, reciever.OnMousePosition);
        _player.bind("Click", reciever, reciever.OnMouseClick);

        GameObject steam = obj("SteamHandler");
        // The workshop and achievement components go on the same object first and are handed to
        // SteamHandler by field; SteamManager is added last.
        add<SteamHandler>(steam, ("workshop", add<WorkshopHandler>(steam)), ("achievement_handler", add<AchievementsHandler>(steam)));
        add<SteamManager>(steam);
    }

    /// <summary>The campaign levels: every Assets/Levels/*.lvl.bytes, in name order.</summary>
    private static SO_LevelLoader levelLoader()
    {
        // Application.dataPath is the assets folder Host sets before it calls build, so this reads
        // <assets>/Levels.
        string folder = Path.Combine(Application.dataPath, "Levels");
        // A missing folder gives an empty list, not an exception. Sorting is ordinal on the file
        // name, so 10.lvl.bytes comes before 2.lvl.bytes. Each name loses its .bytes, so
        // 2.lvl.bytes becomes 2.lvl.
        List<TextAsset> levels = (Directory.Exists(folder) ? Directory.GetFiles(folder, "*.lvl.bytes") : new string[0])
            .OrderBy(_f => Path.GetFileName(_f), StringComparer.Ordinal)
            .Select(_f => new TextAsset(File.ReadAllBytes(_f)) { name = Path.GetFileName(_f).Replace(".bytes", "") }).ToList();
        // The list goes into the loader's demo_levels field.
        return set(ScriptableObject.CreateInstance<SO_LevelLoader>(), "demo_levels", levels);
    }

    /// <summary>
    /// One tile look: a single background named after the tile and the shared outline pair. It has
    /// a symbol only when one is named; otherwise the symbol is null.
    /// </summary>
    private static TileVisuals.TileSprites tile(string _name, string _symbol = null) => new TileVisuals.TileSprites
    {
        background = new List<Sprite> { sprite("tile-" + _name, 240, 240) },
        outline = sprite("outline-tile", 240, 240),
        active_outline = sprite("outline-tile-active", 240, 240),
        symbol = _symbol == null ? null : sprite("symbol-" + _symbol),
    };

    /// <summary>
    /// A gate's look for key _key, open or shut, with the same outline sprites the tiles use.
    /// </summary>
    private static GateVisuals gate(int _key, bool _open) => new GateVisuals
    {
        background = sprite($"tile-gate-{_key}-{(_open ? "open" : "shut")}", 240, 240),
        outline_inactive = sprite("outline-tile", 240, 240),
        outline_active = sprite("outline-tile-active", 240, 240),
    };

    /// <summary>The sprite set, with an entry for every key the getters index.</summary>
    private static SO_SpriteHandler spriteSet()
    {
        // Four entries, CardColours 0 to 3, each named after colours[c]; for example, c = 2 gives
        // card-green and outline-card-active-green.
        var cards = new SerializableDictionary<CardColours, CardVisual.CardSprites>();
        for (int c = 0; c < 4; c++)
            cards[(CardColours)c] = new CardVisual.CardSprites
            {
                background = sprite("card-" + colours[c], 160, 220),
                symbol = sprite("symbol-" + colours[c]),
                decoration = sprite("decor-" + colours[c]),
                decoration_local_pos = new Vector3(0, 0.8f, 0),
                inactive_outline = sprite("outline-card-" + colours[c], 160, 220),
                active_outline = sprite("outline-card-active-" + colours[c], 160, 220),
            };

        // A variant's index is its place in these lists. Colour change follows colours (four
        // entries), number change holds plus at 0 and minus at 1, and buttons and gates each hold
        // keys 0 to 9.
        var tiles = new SerializableDictionary<BoardSpace.SpaceType, List<TileVisuals.TileSprites>>
        {
            [BoardSpace.SpaceType.NORMAL] = new List<TileVisuals.TileSprites> { tile("normal") },
            [BoardSpace.SpaceType.COLOUR_CHANGE] = colours.Select(_c => tile("colour-" + _c, "colour-" + _c)).ToList(),
            [BoardSpace.SpaceType.NUMBER_CHANGE] = new List<TileVisuals.TileSprites> { tile("number-plus", "plus"), tile("number-minus", "minus") },
            [BoardSpace.SpaceType.BLOCKING] = new List<TileVisuals.TileSprites> { tile("blocking", "web") },
            [BoardSpace.SpaceType.BUTTON_TRIGGER] = Enumerable.Range(0, 10).Select(_k => tile("button-" + _k, "button-" + _k)).ToList(),
            [BoardSpace.SpaceType.BUTTON_GATE] = Enumerable.Range(0, 10).Select(_k => tile("gate-" + _k, "gate-" + _k)).ToList(),
        };

        // Maps each plain vine sprite, horizontal and vertical, to its win version.
        var white_vines = new SerializableDictionary<Sprite, Sprite>
        {
            [sprite("vine-h", 245, 40)] = sprite("vine-h-win", 245, 40),
            [sprite("vine-v", 40, 245)] = sprite("vine-v-win", 40, 245),
        };

        // Fills one entry per region from _make, so each per-region field has a value for every
        // Regions member.
        SerializableDictionary<Regions, T> perRegion<T>(Func<Regions, T> _make)
        {
            var d = new SerializableDictionary<Regions, T>();
            foreach (Regions r in regions) d[r] = _make(r);
            return d;
        }

        // Each region gets an English and a French level image in the LevelImages table, keyed by
        // the region's name. level_sprite below stores those same names, and
        // localisation_level_table_name stores the table.
        foreach (Regions r in regions)
            foreach (string code in new[] { "en", "fr" })
                LocalizationSettings.AssetDatabase.AddAsset("LevelImages", r.ToString(), code, sprite($"level-{r.lower()}-{code}", 400, 120));

        SO_SpriteHandler set_of = ScriptableObject.CreateInstance<SO_SpriteHandler>();
        // Each pair is a field name of SO_SpriteHandler and its value, set one at a time by name.
        foreach (var (field, value) in new (string, object)[]
        {
            ("card_back", sprite("card-back", 160, 220)),
            ("number_sprites", Enumerable.Range(0, 14).Select(_n => sprite("number-" + _n)).ToList()),
            ("card_backgrounds", cards),
            ("tile_visuals", tiles),
            ("gate_sprites_on", Enumerable.Range(0, 10).Select(_k => gate(_k, true)).ToList()),
            ("gate_sprites_off", Enumerable.Range(0, 10).Select(_k => gate(_k, false)).ToList()),
            ("default_i_outline", sprite("outline-card", 160, 220)),
            ("default_a_outline", sprite("outline-card-active", 160, 220)),
            ("win_sprite_trigger", sprite("win-button", 240, 240)),
            ("win_sprite_gate", sprite("win-gate", 240, 240)),
            ("web_sprite", sprite("web", 160, 220)),
            ("tangle_sprite", sprite("tangle", 160, 220)),
            ("horizontal_vines", new List<STupple<Sprite, Sprite>> { new STupple<Sprite, Sprite>(sprite("vine-h", 245, 40), sprite("vine-h-active", 245, 40)) }),
            ("vertical_vines", new List<STupple<Sprite, Sprite>> { new STupple<Sprite, Sprite>(sprite("vine-v", 40, 245), sprite("vine-v-active", 40, 245)) }),
            ("white_vines", white_vines),
            ("background", perRegion(_r => sprite("background-" + _r.lower(), 1920, 1080))),
            ("foreground", perRegion(_r => sprite("foreground-" + _r.lower(), 1920, 300))),
            ("localisation_level_table_name", "LevelImages"),
            ("level_sprite", perRegion(_r => _r.ToString())),
            ("number_sprite", perRegion(_r => Enumerable.Range(0, 10).Select(_d => sprite($"digit-{_r.lower()}-{_d}", 60, 80)).ToList())),
            ("tree_buttons", perRegion(_r => sprite("tree-button-" + _r.lower()))),
            ("ui_backgrounds_fill", perRegion(_r => sprite("ui-fill-" + _r.lower()))),
            ("ui_buttons", perRegion(_r => sprite("ui-button-" + _r.lower()))),
            ("ui_buttons_decor", perRegion(_r => new List<GameObject> { Engine.prefab(() => obj("decor-" + _r.lower())) })),
        })
            set(set_of, field, value);
        return set_of;
    }
}
