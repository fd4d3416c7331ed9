using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static Make;

/// <summary>Prefab parts more than one scene holds: tile and card visuals, vines, grass and pointer wiring.</summary>
static class Pieces
{
    /// <summary>A MouseInteraction whose pointer-up event runs the given calls.</summary>
    public static void onPointerUp(GameObject _go, params Action<PointerEventData>[] _calls) => onPointer(_go, "on_pointer_up", _calls);

    public static void onPointerDown(GameObject _go, params Action<PointerEventData>[] _calls) => onPointer(_go, "on_pointer_down", _calls);

    private static void onPointer(GameObject _go, string _event, Action<PointerEventData>[] _calls)
    {
        // Each Action is wrapped in a lambda because AddListener takes a UnityAction, not an
        // Action.
        var pointer_event = (UnityEngine.Events.UnityEvent<PointerEventData>)get(add<MouseInteraction>(_go), _event);
        foreach (var call in _calls) pointer_event.AddListener(_d => call(_d));
    }

    /// <summary>A tile's look: background, symbol, decoration, outlines and foreground.</summary>
    public static TileVisuals tileVisuals(Transform _parent)
    {
        GameObject go = obj("tile", _parent);
        // Every call builds its own win prefab.
        GameObject win = Engine.prefab(() => renderer("win", null, sprite("win-tile", 240, 240), 5).gameObject);
        return add<TileVisuals>(go, ("win_sprite", win), ("background", renderer("background", go.transform)),
            ("symbol", renderer("symbol", go.transform, null, 1)), ("decoration", renderer("decoration", go.transform, null, 2)),
            ("outline_inactive", renderer("outline-inactive", go.transform, null, 3)), ("outline_active", renderer("outline-active", go.transform, null, 4)),
            ("foreground", renderer("foreground", go.transform, null, 6)));
    }

    private static CardVisual card_visual_prefab;

    /// <summary>A card's look; its crossfade copies come from the same prefab.</summary>
    public static CardVisual cardVisual(Transform _parent)
    {
        // `is null` checks only the reference. Object's == would treat a destroyed prefab as null
        // and build it again. The prefab is built before the visual so the visual can be given it.
        if (card_visual_prefab is null) card_visual_prefab = Engine.prefab(() => makeCardVisual(null));
        return makeCardVisual(_parent);
    }

    private static CardVisual makeCardVisual(Transform _parent)
    {
        GameObject go = obj("card-visual", _parent);
        return add<CardVisual>(go, ("card_visual_prefab", card_visual_prefab), ("background", renderer("background", go.transform)),
            ("web_visual", renderer("web", go.transform, null, 10)), ("symbol_left", renderer("symbol-left", go.transform, null, 1, new Vector3(-0.5f, 0.8f))),
            ("symbol_right", renderer("symbol-right", go.transform, null, 1, new Vector3(0.5f, -0.8f))), ("decoration", renderer("decoration", go.transform, null, 2)),
            ("outline_inactive", renderer("outline-inactive", go.transform, null, 3)), ("outline_active", renderer("outline-active", go.transform, null, 4)));
    }

    public static Vines vinePrefab() => Engine.prefab(() =>
    {
        GameObject go = obj("vine");
        return add<Vines>(go, ("vine_inactive", renderer("inactive", go.transform)), ("vine_active", renderer("active", go.transform, null, 1)),
                          ("vine_win", renderer("win", go.transform, null, 2)));
    });

    /// <summary>A RandomSprite prefab picking one of the named sprites, each with weight 1.</summary>
    public static RandomSprite randomSprite(string _name, params string[] _sprites) => Engine.prefab(() =>
        add<RandomSprite>(obj(_name), ("on_start", true), ("sprites", _sprites.Select(_s => new STupple<Sprite, int>(sprite(_s), 1)).ToList())));

    public static SerializableDictionary<Regions, RandomSprite> grassPrefabs()
    {
        var grass = new SerializableDictionary<Regions, RandomSprite>();
        // Each region has two grass sprites, grass-<region>-0 and grass-<region>-1.
        foreach (Regions r in Boot.regions) grass[r] = randomSprite("grass", $"grass-{r.lower()}-0", $"grass-{r.lower()}-1");
        return grass;
    }

    /// <summary>A card preview in the UI (CardResult) with its images.</summary>
    public static CardResult cardResult(string _name, Transform _parent)
    {
        GameObject go = ui(_name, _parent);
        return add<CardResult>(go, ("background", image("background", go.transform)), ("symbol_left", image("symbol-left", go.transform)),
            ("symbol_right", image("symbol-right", go.transform)), ("decoration", image("decoration", go.transform)), ("number", image("number", go.transform)));
    }
}
