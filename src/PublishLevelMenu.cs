/*
 * Backs the save-or-publish dialog for a created level. Opening it picks the save label and shows
 * the override button depending on whether a level with the same file name already exists. It also
 * writes the level name into a localised prompt and hides the publish and workshop controls.
 * saveLevel reports success or failure to the completed-level menu and closes the dialog either
 * way.
 */
using TMPro;
using System;
using UnityEngine;
using UnityEngine.Localization.Tables;
using UnityEngine.Localization.Settings;
using GaldeRex.Coroutines;
using System.Collections.Generic;

public class PublishLevelMenu : MenuController
{
    [SerializeField]
    private string ui_text_table = "UI_Text";

    [Header("PLM References")]
    [SerializeField]
    private TMP_Text publish_level_text;
    [SerializeField]
    private LevelCompletedUI completed_menu;
    [SerializeField]
    private GameObject override_button;
    [SerializeField]
    private TMP_Text save_button_text;
    [SerializeField]
    private GameObject publish_button;
    [SerializeField]
    private UnityEngine.UI.Button workshop_button;
    [SerializeField]
    private CanvasGroup uploading_overlay;
    [SerializeField]
    private TMP_Text uploading_text;

    /// <summary>
    /// Opens the workshop legal agreement page in the system browser.
    /// </summary>
    public void openWorkshop() => Application.OpenURL("https://steamcommunity.com/sharedfiles/workshoplegalagreement");

    protected override void onMenuOpen()
    {
        // An existing file with the same name offers both save as new and override; otherwise only
        // a plain save is shown.
        if(GameHandler.instance.save_handler.hasLevelWithSameFileName(GameHandler.instance.getLevel()))
        {
            save_button_text.text = LocalizationSettings.StringDatabase.GetLocalizedString(ui_text_table, "SaveAsNew");
            override_button.SetActive(true);
        }
        else
        {
            save_button_text.text = LocalizationSettings.StringDatabase.GetLocalizedString(ui_text_table, "SaveLevel");
            override_button.SetActive(false);
        }
        // The localised text is split on braces, and the level name replaces the middle piece:
        // "Save {0}?" splits into "Save ", "0", "?". The string needs at least two braces, or
        // index 2 is out of range.
        string[] split_text = LocalizationSettings.StringDatabase.GetLocalizedString(ui_text_table, "SaveLevelName").Split(new[] { '{', '}' });
        publish_level_text.text = split_text[0] + GameHandler.instance.getLevel().name + split_text[2];
        publish_button.SetActive(false);
        // Disabling the Button component stops it from reacting to clicks while leaving it
        // visible.
        workshop_button.enabled = false;
        base.onMenuOpen();
    }

    public void saveLevel(bool _override)
    {
        try
        {
            // Both checks throw so that an invalid name and a failed save take the same path as
            // any other exception, and onSaveFail receives the message.
            if (!GameHandler.instance.save_handler.isValidFileName(LevelHelper.getFileName(GameHandler.instance.getLevel())))
                throw new Exception("Level name invalid!");
            if(!GameHandler.instance.save_handler.saveCreatedLevel(GameHandler.instance.getLevel(), false, _override))
                throw new Exception("Error while saving level!");
            completed_menu.onSaveSuccess(false);
        }
        catch (Exception e)
        {
            completed_menu.onSaveFail(e.Message);
        }
        // Runs after both success and failure, so the dialog always closes once a save is tried.
        closeMenu();
    }

    public void publishLevel()
    {

    }

    public void cancel() => closeMenu();

    private System.Collections.IEnumerator updateUploadText()
    {
        // Fetched once; then one, two and three dots cycle every half second, for a full cycle of
        // 1.5 seconds.
        string upload = LocalizationSettings.StringDatabase.GetLocalizedString(ui_text_table, "Uploading");
        while(true)
        {
            uploading_text.text = upload + ".";
            yield return CoroutineLibrary.wait(0.5f);
            uploading_text.text = upload + "..";
            yield return CoroutineLibrary.wait(0.5f);
            uploading_text.text = upload + "...";
            yield return CoroutineLibrary.wait(0.5f);
        }
    }
}
