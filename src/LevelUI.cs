/*
 * Drives the in-level menu buttons. setUp skins them for the region and hides the buttons that do
 * not fit where the level came from. The button handlers restart, advance or leave the level
 * through scene changes, or open the matching completion menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GaldeRex;

public class LevelUI : SceneChangeMenu
{
    //Setting
    //References
    [Header("References")]
    [SerializeField] private List<Image> buttons_sprites;
    [SerializeField] private GameObject back_to_menu_button;
    [SerializeField] private GameObject back_to_level_editor_button;
    [SerializeField] private GameObject right_side;
    [SerializeField] private MenuController completed_lvl_menu;
    [SerializeField] private LevelCompletedUI completed_editor_menu;
    [SerializeField] private MenuController user_level_selection;
    [SerializeField] private GameObject next_level_button;

    [SerializeField] private GameObject game_complete_text;

    //Functions
    public void setUp(Regions _region)
    {
        resetButtonSprites(_region);
        if (GameHandler.instance.level_from_editor)
        {
            back_to_menu_button.SetActive(false);
            back_to_level_editor_button.SetActive(true);
            right_side.SetActive(false);
        }

        // The next-level button shows only for game levels that have a following level; the final
        // game level shows the completion text instead, while other origins show neither.
        if(!GameHandler.instance.has_next_level || GameHandler.instance.level_origin != LevelOrigin.GAME)
        {
            next_level_button.SetActive(false);
            if (GameHandler.instance.level_origin == LevelOrigin.GAME)
                game_complete_text.SetActive(true);
        }
    }

    public void resetButtonSprites(Regions _region)
    {
        Sprite button_sprite = SpriteHandler.instance.getTreeButtonSprite(_region);
        buttons_sprites.ForEach((Image _s) => { _s.sprite = button_sprite; });
    }

    //Button Events
    public void onRestartLevel()
    {
        // Restart is ignored while any completion or level selection menu is open.
        if (completed_editor_menu.is_open || user_level_selection.is_open || completed_lvl_menu.is_open) { return; }
        GameHandler.instance.resetLevel();
        moveToScene("GameScene");
    }
    public void onLevelWin()
    {
        if (GameHandler.instance.level_from_editor)
        {
            openNewMenu(completed_editor_menu);
        }
        else
        {
            openNewMenu(completed_lvl_menu);
        }
    }
    public void nextLvl()
    {
        GameHandler.instance.setNextLevel();
        moveToScene("GameScene");
    }
    public void levelSelect()
    {
        if(GameHandler.instance.level_origin == LevelOrigin.GAME)
        {
            moveToScene("LevelSelectionScene");
        }
        else
        {
            // Levels from other origins stay in this scene and open the user level list over the
            // completed menu.
            completed_lvl_menu.openNewMenu(user_level_selection);
        }
    }
    public void back()
    {
        // Returns to level selection only when that was the last non-game scene; any other value
        // goes to the main menu.
        if (GameHandler.instance.previous_none_game_scene == "LevelSelectionScene")
        {
            moveToScene("LevelSelectionScene");
        }
        else
        {
            moveToScene("MainMenuScene");
        }
    }
}
