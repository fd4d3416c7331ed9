using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Make;

/// <summary>
/// MainMenuScene: the scene buttons (Play continues, Levels, Editor) on a SceneChangeMenu, with the
/// menu's sounds.
/// </summary>
static class MainMenuScene
{
    public static void build(Host _host)
    {
        var (camera, canvas, transition) = frame("MainMenuScene");

        CanvasGroup menu_panel = panel("main-menu", canvas, true);
        SceneChangeMenu menu = add<SceneChangeMenu>(menu_panel.gameObject, ("menu_group", menu_panel), ("start_open", true), ("transition", transition));
        var scene_buttons = new List<Button>
        {
            button("play", menu_panel.transform, () => GameHandler.instance.setLevelToLoad(), () => menu.moveToScene("GameScene")),
            button("levels", menu_panel.transform, () => menu.moveToScene("LevelSelectionScene")),
            button("editor", menu_panel.transform, () => menu.moveToScene("LevelEditorScene")),
        };
        add<MainMenuAudioController>(obj("MainMenuAudio"), ("scene_buttons", scene_buttons));
    }
}
