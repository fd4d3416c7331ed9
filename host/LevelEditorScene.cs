/*
 * Builds the level editor scene in code: a LevelEditor object, a board with separate parents for
 * add-space markers, placed spaces and decor, and canvas panels for the space, tile, key and card
 * menus, each wired by button callbacks to its menu component. Two prefabs are made through
 * Engine.prefab: an add-space marker, and a placed space carrying a card in its corner. The space
 * prefab's card click opens the space menu, so that menu is built before it. The editor's
 * remaining references are handed to it last, by field name.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using UnityEngine;
using UnityEngine.UI;
using static Make;
using static Pieces;

/// <summary>
/// LevelEditorScene: the editor grid with its add-space ring, the tile, key and card menus, the
/// space menu of a placed card, region buttons, name and load fields, Play, Save and Back.
/// </summary>
static class LevelEditorScene
{
    /// <summary>Where the editor draws a tile's card: in the tile's upper right corner, so the
    /// tile's middle stays the tile's to click.</summary>
    public static readonly Vector3 card_offset = new Vector3(0.6f, 0.6f, 0);

    public static void build(Host _host)
    {
        var (camera, canvas, transition) = frame();
        camera.orthographicSize = 12;

        GameObject editor_go = obj("LevelEditor");
        LevelEditor editor = add<LevelEditor>(editor_go);
        Transform board = obj("board").transform;
        Transform add_space_parent = obj("add-spaces", board).transform, space_parent = obj("spaces", board).transform;
        LevelEditorDecor decor = add<LevelEditorDecor>(obj("decor"), ("board_parent", obj("decor-board", board).transform),
                                                       ("grass_prefabs", grassPrefabs()), ("vine_prefab", vinePrefab()));

        // The space menu a placed card opens: it changes the tile under the card, or deletes it.
        CanvasGroup space_ui_panel = panel("space-menu", canvas, false);
        SpaceUI space_ui = add<SpaceUI>(space_ui_panel.gameObject, ("menu_group", space_ui_panel), ("lvl_editor", editor));
        button("space-empty", space_ui_panel.transform, space_ui.emptySpace);
        button("space-blocked", space_ui_panel.transform, space_ui.blockedSpace);
        // The counter is copied into colour so each button's lambda keeps its own value. A for
        // loop shares one c across iterations, so capturing c would leave every button calling
        // colourSpace(4) once the loop ends.
        for (int c = 0; c < 4; c++) { int colour = c; button("space-" + Boot.colours[c], space_ui_panel.transform, () => space_ui.colourSpace(colour)); }
        button("space-plus", space_ui_panel.transform, () => space_ui.numberSpace(true));
        button("space-minus", space_ui_panel.transform, () => space_ui.numberSpace(false));
        button("space-delete", space_ui_panel.transform, space_ui.deleteSpace);
        button("space-close", space_ui_panel.transform, space_ui.closeMenu);

        // The add-space marker is a quarter-opaque sprite with a 2.4 by 2.4 collider, the same
        // size as a placed space, so it covers one grid cell. Look.board reads its "add-space"
        // sprite as "+".
        AddSpace add_space_prefab = Engine.prefab(() =>
        {
            GameObject go = obj("add-space");
            AddSpace add_space = add<AddSpace>(go, ("sprite", add<SpriteRenderer>(go, ("sprite", sprite("add-space", 240, 240)), ("color", new Color(1, 1, 1, 0.25f)))));
            collider(go, 2.4f, 2.4f);
            onPointerUp(go, _ => add_space.click());
            return add_space;
        });

        LevelEditorSpace space_prefab = Engine.prefab(() =>
        {
            GameObject go = obj("space");
            TileVisuals visuals = tileVisuals(go.transform);
            // The card sits at card_offset and is scaled to 0.45. Its own 1.6 by 2.2 collider is
            // separate from the space's 2.4 by 2.4 one, so clicks on the corner reach the card.
            GameObject card_go = obj("card", go.transform, card_offset);
            card_go.transform.localScale = new Vector3(0.45f, 0.45f, 1);
            LevelEditorCard card = add<LevelEditorCard>(card_go, ("background", cardVisual(card_go.transform)), ("number", renderer("number", card_go.transform, null, 5)));
            collider(card_go, 1.6f, 2.2f);
            // The card starts inactive, so a new space shows only its tile.
            card_go.SetActive(false);
            LevelEditorSpace space = add<LevelEditorSpace>(go, ("visuals", visuals), ("card", card));
            collider(go, 2.4f, 2.4f);
            onPointerUp(go, space.click);
            // A pointer-up on the card registers two callbacks: the space's card click and the
            // opening of the shared space menu.
            onPointerUp(card_go, _ => space.cardClick(), _ => space_ui.openMenu());
            return space;
        });

        // The tile menu (normal, colour, number, blocking) and the key menu (buttons and gates).
        CanvasGroup tiles_panel = panel("tile-menu", canvas, false);
        // The tile menu and the key menu are both TileMenu components. Only their starting values
        // differ: this one starts on NORMAL with data -1, and the key menu starts on
        // BUTTON_TRIGGER with data 0.
        TileMenu tile_menu = add<TileMenu>(tiles_panel.gameObject, ("menu_group", tiles_panel), ("starting_type", BoardSpace.SpaceType.NORMAL), ("starting_data", -1));
        button("tile-normal", tiles_panel.transform, tile_menu.setTileNormal);
        for (int c = 0; c < 4; c++) { int colour = c; button("tile-" + Boot.colours[c], tiles_panel.transform, () => tile_menu.setTileColour(colour)); }
        button("tile-plus", tiles_panel.transform, () => tile_menu.setTileNumber(true));
        button("tile-minus", tiles_panel.transform, () => tile_menu.setTileNumber(false));
        button("tile-blocking", tiles_panel.transform, tile_menu.setTileBlocking);
        button("close-tiles", tiles_panel.transform, tile_menu.closeMenu);
        button("open-tiles", canvas, tile_menu.openMenu);

        CanvasGroup keys_panel = panel("key-menu", canvas, false);
        TileMenu key_menu = add<TileMenu>(keys_panel.gameObject, ("menu_group", keys_panel), ("starting_type", BoardSpace.SpaceType.BUTTON_TRIGGER), ("starting_data", 0));
        // Ten button keys, numbered 0 to 9, and twenty gate keys, numbered 0 to 19. Each is named
        // "button-" or "gate-" with its number, and each passes its own copied index.
        for (int k = 0; k < 10; k++) { int key = k; button("button-" + k, keys_panel.transform, () => key_menu.setTileButton(key)); }
        for (int k = 0; k < 20; k++) { int key = k; button("gate-" + k, keys_panel.transform, () => key_menu.setTileGate(key)); }
        button("close-keys", keys_panel.transform, key_menu.closeMenu);
        button("open-keys", canvas, key_menu.openMenu);

        CanvasGroup cards_panel = panel("card-menu", canvas, false);
        CardMenu card_menu = add<CardMenu>(cards_panel.gameObject, ("menu_group", cards_panel), ("created_card", cardResult("card-preview", cards_panel.transform)));
        for (int c = 0; c < 4; c++) { int colour = c; button("card-" + Boot.colours[c], cards_panel.transform, () => card_menu.setCardColour(colour)); }
        // Card numbers run from 0 to 13 and colours from 0 to 3. Each button sets only one of the
        // two on the card menu's preview.
        for (int n = 0; n < 14; n++) { int number = n; button("card-" + n, cards_panel.transform, () => card_menu.setCardNumber(number)); }
        button("close-cards", cards_panel.transform, card_menu.closeMenu);
        button("open-cards", canvas, card_menu.openMenu);

        // The editor's own bar: name, Play and Save, errors, theme images, reset, back and load.
        CanvasGroup play_save = panel("play-save", canvas, true);
        button("play", play_save.transform, editor.playLevel);
        button("save", play_save.transform, editor.saveLevel);
        CanvasGroup error_box = panel("error-box", canvas, false);
        TMPro.TMP_Text error_text = text("error", error_box.transform);

        CanvasGroup delete_panel = panel("confirm-reset", canvas, false);
        // Confirm resets the level directly. Cancel is created without an action and only gets
        // closeMenu once delete_menu exists below.
        Button confirm = button("confirm", delete_panel.transform, editor.resetLevel), cancel = button("cancel", delete_panel.transform);
        ConfirmDeleteMenu delete_menu = add<ConfirmDeleteMenu>(delete_panel.gameObject, ("menu_group", delete_panel),
            ("background", image("confirm-background", delete_panel.transform, sprite("ui-fill-meadow"))),
            ("buttons", new List<Image> { confirm.GetComponent<Image>(), cancel.GetComponent<Image>() }));
        cancel.onClick.AddListener(delete_menu.closeMenu);
        button("reset", canvas, delete_menu.openMenu);

        Image region_image = image("region-name", canvas, sprite("region-meadow"));
        RegionSprite region_name = add<RegionSprite>(region_image.gameObject, ("image", region_image),
                                                     ("region_sprites", Boot.regions.Select(_r => sprite("region-" + _r.lower())).ToList()));
        var level_name = input("level-name", canvas);
        Button back = button("back", canvas);
        // The back button's image and the confirm menu are passed in here, so back's click can
        // only be wired afterwards, to editor_ui.backToMenu.
        LevelEditorUI editor_ui = add<LevelEditorUI>(obj("LevelEditorUI"), ("level_name_input_field", level_name), ("play_save_group", play_save),
            ("error_text", error_text), ("error_group", error_box), ("transition", transition),
            ("background_image", image("background", canvas, sprite("background-meadow", 1920, 1080))),
            ("foreground_image", image("foreground", canvas, sprite("foreground-meadow", 1920, 300))),
            ("btm_button_image", image("bottom-button", canvas, sprite("tree-button-meadow"))),
            ("lvl_name_image", image("level-name-frame", canvas, sprite("ui-button-meadow"))),
            ("buttons", new List<Image> { back.GetComponent<Image>() }), ("delete_menu", delete_menu), ("scene_name", region_name));
        back.onClick.AddListener(editor_ui.backToMenu);
        // Every edit of the name field reaches the editor as it is typed, while the load field
        // calls loadLevel only when editing ends.
        level_name.onValueChanged.AddListener(editor.setLevelName);
        input("load-name", canvas).onEndEdit.AddListener(editor.loadLevel);

        // Each region button captures its own int copy of the region, so a press calls
        // setLevelRegion with that region's index.
        List<Button> region_buttons = Boot.regions.Select(_r => { int r = (int)_r; return button(_r.lower(), canvas, () => editor.setLevelRegion(r)); }).ToList();

        // All these references exist by now, including both prefabs and the host's dev flag. They
        // are set on the editor by field name, and the board size is capped at 7 by 7.
        foreach (var (field, value) in new (string, object)[]
        {
            ("add_space_parent", add_space_parent), ("space_parent", space_parent), ("decor_handler", decor), ("transition", transition),
            ("ui_handler", editor_ui), ("card_menu", card_menu), ("tile_menu", tile_menu), ("tile_menu_2", key_menu), ("region_buttons", region_buttons),
            ("add_space_prefab", add_space_prefab), ("space_prefab", space_prefab), ("is_dev", _host.dev), ("max_size", new Vector2Int(7, 7)),
        })
            set(editor, field, value);
    }
}
