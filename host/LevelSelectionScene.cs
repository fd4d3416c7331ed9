/*
 * Builds the level selection scene: one LevelSelectionMenu page per region, each holding four rows
 * of level buttons made from one shared button prefab, and a score block with three pins. The
 * first page starts open at x 0 and the rest wait at page_width. Next and previous buttons link
 * neighbouring pages. Those buttons and Back are handed to the audio component as its scene
 * buttons, and every level button click goes through one shared UnityEvent to that audio.
 */
using System.Collections.Generic;
using System.Linq;
using GaldeRex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Make;

/// <summary>
/// LevelSelectionScene: a page of level buttons per region (the first open, the others waiting off
/// screen to the right), paged by next and previous, each with its region score; Back to the main menu.
/// </summary>
static class LevelSelectionScene
{
    /// <summary>How far a closed region page sits to the side, as LevelSelectionMenu slides it.</summary>
    private const float page_width = 1920;

    public static void build(Host _host)
    {
        var (camera, canvas, transition) = frame();

        LevelSelectionAudio audio = add<LevelSelectionAudio>(obj("LevelSelectionAudio"));
        var on_button_click = new UnityEvent();
        on_button_click.AddListener(audio.onLevelButtonClick);
        LevelSelectionButton level_button = levelButton();

        var menus = new List<LevelSelectionMenu>();
        var scene_buttons = new List<Button>();
        foreach (Regions region in Boot.regions)
        {
            int i = (int)region;
            CanvasGroup page = panel(region.lower() + "-levels", canvas, true);
            // Region 0 sits at x 0 and every other page at x 1920. Look.shown treats a page 960 or
            // more to the side as off screen.
            page.transform.localPosition = new Vector3(i == 0 ? 0 : page_width, 0);
            // Four rows, each paired with 5. Four times five matches the 20 levels by which
            // start_lvl steps per region.
            List<STupple<Transform, int>> rows = Enumerable.Range(1, 4).Select(_r => new STupple<Transform, int>(ui("row-" + _r, page.transform).transform, 5)).ToList();
            // The first level of a page is 1 + 20 × region index: region 0 starts at 1, region 1
            // at 21 and region 2 at 41.
            menus.Add(add<LevelSelectionMenu>(page.gameObject, ("menu_group", page), ("start_open", i == 0), ("number_region", region), ("start_lvl", 1 + 20 * i),
                                              ("button_rows", rows), ("lvl_button_prefab", level_button), ("on_button_click", on_button_click)));

            GameObject score = ui(region.lower() + "-score", page.transform);
            add<LevelSelectionScore>(score, ("region", region), ("score_text", text("region-score", score.transform)),
                                     ("score_pins", Enumerable.Range(0, 3).Select(_p => scorePin(score.transform)).ToList()));
        }
        for (int i = 0; i < menus.Count; i++)
        {
            LevelSelectionMenu menu = menus[i];
            // menu, next and previous are declared inside the loop body, so each button's lambdas
            // keep that page's values rather than the final i.
            int next = i + 1, previous = i - 1;
            // The last page gets no next button and the first no previous. Each button closes the
            // current page towards its side, opens the neighbour and moves the audio to the
            // neighbour's region.
            if (next < menus.Count)
                scene_buttons.Add(button("next", menu.transform, () => menu.closeMenuDirection(false), menus[next].openMenu, () => audio.moveToRegion(next)));
            if (previous >= 0)
                scene_buttons.Add(button("previous", menu.transform, () => menu.closeMenuDirection(true), menus[previous].openMenu, () => audio.moveToRegion(previous)));
        }
        add<LevelSelectionHandler>(obj("LevelSelectionHandler"), ("region_selection", menus));

        CanvasGroup bar = panel("level-selection", canvas, true);
        SceneChangeMenu scene_menu = add<SceneChangeMenu>(bar.gameObject, ("menu_group", bar), ("start_open", true), ("transition", transition));
        scene_buttons.Add(button("back", bar.transform, () => scene_menu.moveToScene("MainMenuScene")));
        set(audio, "scene_buttons", scene_buttons);
    }

    /// <summary>A level button: its digits, and score pins that show once it is open.</summary>
    private static LevelSelectionButton levelButton()
    {
        // The digit image and the score pin are made once as prefabs and handed to every level
        // button.
        Image digit = Engine.prefab(() => image("digit", null));
        ScorePinUI pin = Engine.prefab(() => scorePin(null));
        return Engine.prefab(() =>
        {
            Button b = button("level", null);
            // The pins hang 60 below the button's middle. With no score, the number moves 30 down
            // instead, through offset_no_score.
            GameObject pins = ui("pins", b.transform, new Vector2(0, -60));
            ScorePinHandler score = add<ScorePinHandler>(pins, ("score_parent", pins.transform), ("score_pin_prefab", pin), ("offset", new Vector2(30, 10)),
                                                         ("offset_on_even", new Vector3(15, 0, 0)), ("play_score_pin_sound", new UnityEvent<bool>()));
            LevelSelectionButton level = add<LevelSelectionButton>(b.gameObject, ("number_parent", (RectTransform)ui("number", b.transform).transform),
                                                                  ("score_handler", score), ("number_prefab", digit), ("offset_no_score", new Vector2(0, -30)));
            b.onClick.AddListener(level.onPress);
            return level;
        });
    }

    /// <summary>A score pin: its socket, and the lit pin inside, small until it lights.</summary>
    private static ScorePinUI scorePin(Transform _parent)
    {
        Image socket = image("pin", _parent, sprite("pin", 30, 30));
        Image lit = image("pin-lit", socket.transform, sprite("pin-lit", 30, 30));
        // The lit pin starts at a fifth of its size. Look counts a pin as lit only once its scale
        // passes 0.99.
        lit.transform.localScale = Vector3.one * 0.2f;
        return add<ScorePinUI>(socket.gameObject, ("active", lit.transform));
    }
}
