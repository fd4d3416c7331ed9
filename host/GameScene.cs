/*
 * Builds a level being played, each time the engine loads GameScene. build first makes prefabs for
 * the pieces the controllers spawn: tiles, cards, decks, score pins, digits and per-region
 * foregrounds. It then makes the controllers, the camera view and the UI panels, passing each
 * controller its parts as (field name, value) pairs. Next it subscribes the controllers, audio,
 * camera and undo button to LevelController's events, so a level's set-up, moves, undos, button
 * changes and win reach each of them. Last it binds the player's click, scroll and undo actions.
 * deck and pins build the parts that need their own event wiring.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static Make;
using static Pieces;

/// <summary>
/// GameScene: a level being played. The board's tiles, decks, vines and background are spawned by
/// the controllers from their prefabs; around them the level's bar (restart, back, undo), the
/// completed menus with their score pins, the save menu of a created level, the reminder box, the
/// first level's hint and the help menu.
/// </summary>
static class GameScene
{
    /// <summary>
    /// The host supplies the debug level and the player whose actions are bound at the end.
    /// </summary>
    public static void build(Host _host)
    {
        // The camera, the canvas every panel hangs from, and the scene transition the menus are
        // given.
        var (camera, canvas, transition) = frame();
        // The first EventSystem among the scene's objects. First throws if there is none, so one
        // must exist before this line runs.
        EventSystem event_system = Engine.scene_objects().Select(_g => _g.GetComponent<EventSystem>()).First(_e => _e != null);

        // The pieces the controllers spawn.
        SpaceObject space_prefab = Engine.prefab(() =>
        {
            GameObject go = obj("space");
            // A tile prefab whose visuals are built under the object's own transform.
            return add<SpaceObject>(go, ("visuals", tileVisuals(go.transform)));
        });
        CardObject card_prefab = Engine.prefab(() =>
        {
            GameObject go = obj("card");
            // Each card has its own sorting group, so its background and number sort together as
            // one unit.
            SortingGroup group = add<SortingGroup>(go);
            // The number renderer sits at sorting order 5 within the card.
            return add<CardObject>(go, ("sorting_group", group), ("card_background", cardVisual(go.transform)), ("card_number", renderer("number", go.transform, null, 5)));
        });
        // Every deck spawns its cards from the card prefab made just above.
        DeckObject deck_prefab = Engine.prefab(() => deck(card_prefab));
        Image digit_prefab = Engine.prefab(() => image("digit", null));
        // A score pin with a lit child at a fifth of its size; ScorePinUI gets that child as
        // active.
        ScorePinUI pin_prefab = Engine.prefab(() =>
        {
            Image pin = image("score-pin", null, sprite("pin"));
            Image lit = image("score-pin-lit", pin.transform, sprite("pin-lit"));
            lit.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            return add<ScorePinUI>(pin.gameObject, ("active", lit.transform));
        });
        var foregrounds = new SerializableDictionary<Regions, GameObject>();
        var foreground_decors = new SerializableDictionary<Regions, GameObject>();
        // C# gives each foreach pass its own r, so each region's prefab lambdas build that
        // region's sprites whenever they run.
        foreach (Regions r in Boot.regions)
        {
            foregrounds[r] = Engine.prefab(() => image("foreground-front", null, sprite($"foreground-front-{r.lower()}", 1920, 200)).gameObject);
            foreground_decors[r] = Engine.prefab(() =>
            {
                GameObject decor = ui("foreground-decor", null);
                // Two flowers per decor, each given a destroy_chance_on_100 of 50.
                for (int i = 0; i < 2; i++) add<RandomDestroy>(image("flower", decor.transform, sprite($"flower-{r.lower()}-{i}")).gameObject, ("destroy_chance_on_100", 50));
                return decor;
            });
        }

        // The scene's objects.
        LevelController level = add<LevelController>(obj("LevelController"), ("debug", _host.debug_level != null), ("override_level", _host.debug_level));
        // The controllers are made bare here; their parts are set further down, once the prefabs
        // and UI exist.
        BoardController board = add<BoardController>(obj("board"));
        ObjectController decks = add<ObjectController>(obj("decks"));
        BackgroundController background = add<BackgroundController>(obj("background"));
        ScoreController score = add<ScoreController>(obj("score"));
        // The level audio gets the score controller made on the line above.
        LevelAudioController audio = add<LevelAudioController>(obj("level-audio"), ("score_controller", score));

        // The camera's reference: its anchored position is the share of a 1920x1080 screen the board
        // fills. It lies on a layer in front of the camera, a canvas pixel to a screen pixel at the
        // closest zoom, so the preview screenshot of a created level reads its screen position.
        GameObject view = ui("board-view", camera.transform);
        // A child of the camera placed 10 units ahead of it, so the view moves with every pan.
        view.transform.localPosition = new Vector3(0, 0, 10);
        // 2 × 4.4 / 1080 ≈ 0.00815 world units per canvas unit. At the closest zoom of 4.4 the
        // camera's height of 8.8 units holds exactly 1080 canvas units.
        view.transform.localScale = new Vector3(2 * 4.4f / 1080, 2 * 4.4f / 1080, 1);
        // 480 × 270 is a quarter of 1920 × 1080 on each axis.
        RectTransform reference = (RectTransform)ui("view-reference", view.transform, new Vector2(480, 270)).transform;
        // min_zoom repeats the 4.4 in the scale above; changing one without the other breaks the
        // pixel match.
        PanCamera pan_camera = add<PanCamera>(camera.gameObject, ("event_system", event_system), ("reference", reference), ("min_zoom", 4.4f), ("max_zoom", 12f));

        // The level's bar: restart, back (or back to the editor), undo, the level's name and number.
        CanvasGroup bar = panel("level-ui", canvas, true);
        // Their images go to LevelUI below as buttons_sprites, in the order restart, back, back to
        // editor.
        Button restart = button("restart", bar.transform), back = button("back", bar.transform), back_to_editor = button("back-to-editor", bar.transform);
        // Hidden at the start; LevelUI holds it as back_to_level_editor_button.
        back_to_editor.gameObject.SetActive(false);
        GameObject right_side = ui("right-side", bar.transform);
        Image level_image = image("level-image", right_side.transform);
        Transform number_parent = ui("level-number", right_side.transform).transform;
        Button undo = button("undo", bar.transform);
        // Undo starts disabled; checkInteractability checks it again after each deck placement and
        // each undo.
        undo.interactable = false;
        UndoButton undo_button = add<UndoButton>(undo.gameObject, ("undo_button", undo), ("controller", level));
        // A click goes to undoMove, while the Undo key reaches undoHotKey through the binding at
        // the end.
        undo.onClick.AddListener(undo_button.undoMove);

        // The completed menu of a campaign level.
        CanvasGroup complete_panel = panel("level-complete", canvas, false);
        MenuController complete_menu = add<MenuController>(complete_panel.gameObject, ("menu_group", complete_panel));
        // The campaign menu's score row. The editor's completion menu has its own row, and
        // ScoreController gets both.
        ScorePinHandler complete_score = pins("complete-score", complete_panel.transform, pin_prefab, audio);
        Button next = button("next", complete_panel.transform), levels = button("levels", complete_panel.transform);
        GameObject game_complete = text("game-complete", complete_panel.transform, "Every level is done!").gameObject;
        // Starts hidden; LevelUI holds it as game_complete_text.
        game_complete.SetActive(false);

        CanvasGroup user_levels_panel = panel("user-levels", canvas, false);
        // An empty menu panel, passed to LevelUI as user_level_selection.
        MenuController user_levels = add<MenuController>(user_levels_panel.gameObject, ("menu_group", user_levels_panel));

        // The completed menu of a level played from the editor: its name, its score, and its save.
        CanvasGroup verified_background = panel("verified-background", canvas, false);
        // The completion panel of a level played from the editor. Its dim background is a separate
        // panel, given as background_group.
        CanvasGroup verified_panel = panel("level-verified", canvas, false);
        ScorePinHandler verified_score = pins("verified-score", verified_panel.transform, pin_prefab, audio);
        TMP_InputField level_name = input("level-name", verified_panel.transform);
        Button save_level = button("save-level", verified_panel.transform);
        // Saving starts disabled; the name field's changes go to levelNameChange.
        save_level.interactable = false;
        CanvasGroup save_message = panel("save-message", verified_panel.transform, false);
        // Both outcome messages start hidden under the save message group.
        TMP_Text save_success = text("save-success", save_message.transform), save_fail = text("save-fail", save_message.transform);
        save_success.gameObject.SetActive(false);
        save_fail.gameObject.SetActive(false);
        LevelCompletedUI verified_menu = add<LevelCompletedUI>(verified_panel.gameObject, ("menu_group", verified_panel), ("transition", transition),
            ("level_name", level_name), ("save_level_button", save_level), ("background_group", verified_background),
            ("text_group", save_message), ("save_success_text", save_success), ("save_fail_text", save_fail));
        level_name.onValueChanged.AddListener(verified_menu.levelNameChange);

        CanvasGroup publish_panel = panel("publish-menu", canvas, false);
        // The publish menu reaches the completion menu through completed_menu.
        PublishLevelMenu publish_menu = add<PublishLevelMenu>(publish_panel.gameObject, ("menu_group", publish_panel), ("completed_menu", verified_menu),
            ("publish_level_text", text("publish-text", publish_panel.transform)));
        // Save calls saveLevel(false); the override button below calls saveLevel(true).
        Button save = button("save", publish_panel.transform, () => publish_menu.saveLevel(false));
        Button overwrite = button("override", publish_panel.transform, () => publish_menu.saveLevel(true));
        button("cancel", publish_panel.transform, publish_menu.cancel);
        Button publish = button("publish", publish_panel.transform, publish_menu.publishLevel);
        Button workshop = button("workshop", publish_panel.transform, publish_menu.openWorkshop);
        // The uploading overlay is a child of the publish panel and starts hidden.
        CanvasGroup uploading = panel("uploading", publish_panel.transform, false);
        // These fields are set only now because the buttons' callbacks needed publish_menu to
        // exist, and the menu's fields need those buttons.
        foreach (var (field, value) in new (string, object)[]
        {
            ("save_button_text", text("save-text", save.transform)), ("override_button", overwrite.gameObject), ("publish_button", publish.gameObject),
            ("workshop_button", workshop), ("uploading_overlay", uploading), ("uploading_text", text("uploading-text", uploading.transform)),
        })
            set(publish_menu, field, value);
        // Save on the completion panel opens the publish menu rather than saving at once.
        save_level.onClick.AddListener(publish_menu.openMenu);

        // The level bar's controller, open from the start.
        LevelUI level_ui = add<LevelUI>(bar.gameObject, ("menu_group", bar), ("start_open", true), ("transition", transition),
            ("buttons_sprites", new List<Image> { restart.GetComponent<Image>(), back.GetComponent<Image>(), back_to_editor.GetComponent<Image>() }),
            ("back_to_menu_button", back.gameObject), ("back_to_level_editor_button", back_to_editor.gameObject), ("right_side", right_side),
            ("completed_lvl_menu", complete_menu), ("completed_editor_menu", verified_menu), ("user_level_selection", user_levels),
            ("next_level_button", next.gameObject), ("game_complete_text", game_complete));
        restart.onClick.AddListener(level_ui.onRestartLevel);
        back.onClick.AddListener(level_ui.back);
        // This scene name must match the one Host registers with Engine.addScene.
        back_to_editor.onClick.AddListener(() => level_ui.moveToScene("LevelEditorScene"));
        next.onClick.AddListener(level_ui.nextLvl);
        levels.onClick.AddListener(level_ui.levelSelect);

        CanvasGroup reminder = panel("reminder", canvas, false);
        // The level's need_reminder event, wired below, feeds showReminder.
        TutorialBox tutorial_box = add<TutorialBox>(reminder.gameObject, ("reminder_text", text("reminder-text", reminder.transform)), ("group", reminder));

        GameObject hint = ui("hint", canvas);
        text("hint-text", hint.transform, "Click a card to lift it, then click the tile it goes to.");
        add<DestroyOnLevel>(hint, ("destroy_on_lvl", false), ("lvl_number", 0));

        // HelpMenu adds its own open button to this same canvas.
        HelpMenu.build(canvas);

        // The background, the grass in front of the board and the level's number.
        Image grass_foreground = image("foreground", canvas);
        // The background controller's parts, set by field name, including the prefabs for vines,
        // arrows, grass, foregrounds and digits.
        foreach (var (field, value) in new (string, object)[]
        {
            ("board_background", renderer("board-background", background.transform, null, -10)), ("main_camera", camera),
            ("foreground_parent", ui("foreground-parent", canvas).transform), ("grass_foreground", grass_foreground), ("level_image", level_image),
            ("number_parent", number_parent), ("level_ui", level_ui), ("vine_prefab", vinePrefab()), ("arrow_prefab", randomSprite("arrow", "arrow-0", "arrow-1")),
            ("grass_prefabs", grassPrefabs()), ("foreground_prefabs", foregrounds), ("foreground_decor_prefabs", foreground_decors), ("number_image_prefab", digit_prefab),
        })
            set(background, field, value);

        set(board, "space_prefab", space_prefab);
        set(board, "background_controller", background);
        set(board, "audio_controller", audio);
        set(decks, "controller", level);
        set(decks, "audio_controller", audio);
        set(decks, "deck_prefab", deck_prefab);
        set(score, "controller", level);
        set(score, "lvl_complete_score_ui", complete_score);
        set(score, "lvl_verified_score_ui", verified_score);

        // The level's events, wired as the scene file wires them.
        var on_set_up = (UnityEvent<Dictionary<Vector2Int, BoardSpace>>)get(level, "on_set_up");
        // UnityEvent runs runtime listeners in the order they were added. The board sets up first,
        // then the decks, background and camera, then score and audio. The screenshot check runs
        // last, after the camera's own set-up.
        on_set_up.AddListener(board.setUp);
        on_set_up.AddListener(decks.setUp);
        on_set_up.AddListener(background.setUp);
        on_set_up.AddListener(pan_camera.onSetUp);
        // Score and audio take no board dictionary, so lambdas drop it.
        on_set_up.AddListener(_ => score.onSetUp());
        on_set_up.AddListener(_ => audio.onSetUp());
        on_set_up.AddListener(_ => pan_camera.checkForScreenshot());
        ((UnityEvent<Vector2Int, BoardSpace.SpaceType>)get(level, "on_space_changed")).AddListener(board.onSpaceChanged);
        // A pickup moves the deck, then plays its sound.
        var on_pick_up = (UnityEvent<Vector2Int, AbstractDeck>)get(level, "on_pick_up");
        on_pick_up.AddListener(decks.onDeckPickUp);
        on_pick_up.AddListener(audio.onPickUp);
        var on_deck_placed = (UnityEvent<Vector2Int, AbstractDeck>)get(level, "on_deck_placed");
        on_deck_placed.AddListener(decks.onDeckPlaced);
        on_deck_placed.AddListener(audio.onPutDown);
        on_deck_placed.AddListener((_p, _d) => undo_button.checkInteractability());
        var on_undo = (UnityEvent<List<BoardSpace>>)get(level, "on_undo");
        on_undo.AddListener(decks.onUndo);
        on_undo.AddListener(board.onUndo);
        on_undo.AddListener(_ => undo_button.checkInteractability());
        // A button press changes both the board and the decks, then plays a sound.
        var on_board_change_state = (UnityEvent<BoardSpace, List<BoardSpace>, bool>)get(level, "on_board_change_state");
        on_board_change_state.AddListener(board.setButton);
        on_board_change_state.AddListener(decks.setButton);
        on_board_change_state.AddListener(audio.onButton);
        // The set of active spaces, with its outline state, reaches the board, decks and
        // background.
        var on_activate_board = (UnityEvent<HashSet<BoardSpace>, OutlineState>)get(level, "on_activate_board");
        on_activate_board.AddListener(board.setActiveSpaces);
        on_activate_board.AddListener(decks.setActiveSpaces);
        on_activate_board.AddListener(background.setActiveSpaces);
        // On a win the board starts its animation; the decks and score take no argument.
        var on_win = (UnityEvent<RecursivePath>)get(level, "on_win");
        on_win.AddListener(board.onWin);
        on_win.AddListener(background.onWin);
        on_win.AddListener(_ => decks.onWin());
        on_win.AddListener(_ => score.onWin());
        ((UnityEvent<TutorialBox.Reminders>)get(level, "need_reminder")).AddListener(tutorial_box.showReminder);

        // When the board's win animation ends, LevelUI's onLevelWin runs, then the score's
        // onAnimationEnd. The next line sends the camera's set-up value to setUpBackground.
        var on_win_animation = (UnityEvent)get(board, "on_win_animation_callback");
        on_win_animation.AddListener(level_ui.onLevelWin);
        on_win_animation.AddListener(score.onAnimationEnd);
        ((UnityEvent<float>)get(pan_camera, "on_set_up")).AddListener(background.setUpBackground);

        // Click is also bound to the receiver in Boot, so the camera and the receiver both get
        // each click.
        _host.player.bind("Click", pan_camera, pan_camera.OnMouseClick);
        _host.player.bind("Scroll", pan_camera, pan_camera.mouseScroll);
        // The Undo key, which Host's undo command presses, reaches the undo button's hotkey
        // handler.
        _host.player.bind("Undo", undo_button, undo_button.undoHotKey);
    }

    /// <summary>A deck: its sorting group, and a card-sized pointer target whose click (left: the top
    /// card, right: the whole stack), drag and hover go to the deck.</summary>
    private static DeckObject deck(CardObject _card_prefab)
    {
        // A deck object with a child that takes the pointer input.
        GameObject go = obj("deck");
        // Decks draw on the Decks sorting layer.
        SortingGroup group = add<SortingGroup>(go, ("sortingLayerName", "Decks"));
        GameObject input_handler = obj("deck-input", go.transform);
        // 1.6 × 2.2 keeps the 160:220 proportion of the card sprites.
        collider(input_handler, 1.6f, 2.2f);
        MouseInteractionDrag mouse = add<MouseInteractionDrag>(input_handler);
        // Left click calls onClick(true) and right click onClick(false). The drag passes its bool
        // through, and pointer enter and exit map to onHover(true) and onHover(false).
        DeckObject deck = add<DeckObject>(go, ("deck_group", group), ("input_handler", input_handler), ("card_prefab", _card_prefab));
        ((UnityEvent<PointerEventData>)get(mouse, "on_click_left")).AddListener(_ => deck.onClick(true));
        ((UnityEvent<PointerEventData>)get(mouse, "on_click_right")).AddListener(_ => deck.onClick(false));
        ((UnityEvent<bool>)get(mouse, "on_drag")).AddListener(deck.onDrag);
        ((UnityEvent<PointerEventData>)get(mouse, "on_pointer_enter")).AddListener(_ => deck.onHover(true));
        ((UnityEvent<PointerEventData>)get(mouse, "on_pointer_exit")).AddListener(_ => deck.onHover(false));
        return deck;
    }

    /// <summary>A row of score pins, each one's sound going to the level's audio.</summary>
    private static ScorePinHandler pins(string _name, Transform _parent, ScorePinUI _pin_prefab, LevelAudioController _audio)
    {
        GameObject go = ui(_name, _parent);
        // Pins are spawned under the row's own transform, with offset (70, 25) and offset_on_even
        // (35, 0, 0).
        ScorePinHandler handler = add<ScorePinHandler>(go, ("score_parent", go.transform), ("score_pin_prefab", _pin_prefab),
                                                       ("offset", new Vector2(70, 25)), ("offset_on_even", new Vector3(35, 0, 0)));
        ((UnityEvent<bool>)get(handler, "play_score_pin_sound")).AddListener(_audio.onScorePin);
        // Before the handler is returned, its pin-sound flag is already forwarded to the level
        // audio's onScorePin.
        return handler;
    }
}
