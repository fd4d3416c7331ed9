using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using static Make;

/// <summary>
/// MainMenuScene: the scene buttons (Play continues, Levels, Editor) on a SceneChangeMenu with the
/// menu's sounds, a wandering bee that buzzes when clicked, the cinematic bee on its curve with the
/// camera that follows it, the help menu, and the settings panel whose dropdowns and title image
/// follow the language.
/// </summary>
static class MainMenuScene
{
    public static readonly string[] screen_mode_keys = { "ScreenMode_Fullscreen", "ScreenMode_Borderless", "ScreenMode_Windowed" };
    public static readonly string[] language_keys = { "Language_English", "Language_French" };
    /// <summary>The title image: the localized level image of the first region.</summary>
    private const string title_table = "LevelImages", title_key = "MEADOW";

    public static void build(Host _host)
    {
        var (camera, canvas, transition) = frame();

        CanvasGroup menu_panel = panel("main-menu", canvas, true);
        SceneChangeMenu menu = add<SceneChangeMenu>(menu_panel.gameObject, ("menu_group", menu_panel), ("start_open", true), ("transition", transition));
        var scene_buttons = new List<Button>
        {
            button("play", menu_panel.transform, () => GameHandler.instance.setLevelToLoad(), () => menu.moveToScene("GameScene")),
            button("levels", menu_panel.transform, () => menu.moveToScene("LevelSelectionScene")),
            button("editor", menu_panel.transform, () => menu.moveToScene("LevelEditorScene")),
        };
        MainMenuAudioController audio = add<MainMenuAudioController>(obj("MainMenuAudio"), ("scene_buttons", scene_buttons));

        // The bees fly in a layer of 100 pixels a unit, as BeeMovement counts its distances in pixels.
        Transform bees = obj("bees").transform;
        bees.localScale = new Vector3(0.01f, 0.01f, 1);
        GameObject bee = renderer("bee", bees, sprite("bee"), 20, new Vector3(-300, 150)).gameObject;
        BeeMovement bee_movement = add<BeeMovement>(bee, ("speed", 150f), ("turn_speed", 180f), ("y_diff", 20f), ("y_duration", 0.8f),
            ("relative_min_max", new Vector3(400, 150)), ("loop_size", new Vector2(40, 80)), ("loop_odds", new Vector2Int(1, 10)));
        collider(bee, 100, 100);
        Pieces.onPointerDown(bee, _ => audio.onBeeClick(), _ => bee_movement.beeAchievement());

        GameObject cinematic_bee = renderer("cinematic-bee", bees, sprite("bee"), 20, new Vector3(-800, -400)).gameObject;
        add<BeeMovementCinematic>(cinematic_bee, ("speed", 300f), ("turn_speed", 360f), ("y_diff", 10f), ("y_duration", 0.6f),
            ("targets", new List<Vector2> { new(-800, -400), new(-500, 100), new(-100, 300), new(200, 100), new(500, -200), new(300, 0) }));
        GameObject follow_camera = obj("follow-camera", null, new Vector3(-8, -4, -10));
        follow_camera.AddComponent<Camera>().orthographicSize = 2;
        add<SimpleFollowScript>(follow_camera, ("to_follow", cinematic_bee.transform), ("center_and_grow_at", 5f));

        HelpMenu.build(canvas);
        settings(canvas, menu_panel.transform);
    }

    /// <summary>The settings panel: screen mode and language dropdowns holding the settings in force,
    /// the localized title and the demo banner. The settings screen itself is the host's `set`.</summary>
    private static void settings(Transform _canvas, Transform _menu)
    {
        CanvasGroup panel_group = panel("settings-menu", _canvas, false);
        MenuController settings_menu = add<MenuController>(panel_group.gameObject, ("menu_group", panel_group));
        button("settings", _menu, settings_menu.openMenu);
        button("settings-close", panel_group.transform, settings_menu.closeMenu);

        DropdownTextSetter screen_mode = localizedDropdown("screen-mode", panel_group.transform, screen_mode_keys, SettingsHandler.screen_mode,
                                                           _v => SettingsHandler.screen_mode = _v);
        DropdownTextSetter language = localizedDropdown("language", panel_group.transform, language_keys, (int)SettingsHandler.language,
                                                        _v => SettingsHandler.language = (LanguagesSupported)_v);

        Image title_image = image("title", _canvas, LocalizationSettings.AssetDatabase.GetLocalizedAsset<Sprite>(title_table, title_key));
        LocalisedImage title = add<LocalisedImage>(title_image.gameObject, ("image", title_image), ("rescale_on_localise", true));

        onLocaleChanged(title, () =>
        {
            screen_mode.setDropDowns();
            language.setDropDowns();
            title.setImage(LocalizationSettings.AssetDatabase.GetLocalizedAsset<Sprite>(title_table, title_key));
        });

        add<CompileStateCheck>(image("demo-banner", panel_group.transform, sprite("demo-banner")).gameObject, ("activate_demo", true), ("destroy_on_inactive", true));
    }

    /// <summary>A dropdown whose options are the table's keys until DropdownTextSetter puts their texts
    /// in; it starts on the setting in force and sets it when changed.</summary>
    private static DropdownTextSetter localizedDropdown(string _name, Transform _parent, string[] _keys, int _value, Action<int> _on_change)
    {
        TMP_Dropdown dropdown = Make.dropdown(_name, _parent);
        dropdown.options = _keys.Select(_k => new TMP_Dropdown.OptionData(_k)).ToList();
        dropdown.value = _value;
        dropdown.onValueChanged.AddListener(_v => _on_change(_v));
        return add<DropdownTextSetter>(dropdown.gameObject, ("table_name", "UI_Text"), ("options", _keys.ToList()));
    }
}
