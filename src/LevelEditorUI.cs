/*
 * Drives the editor's screen elements. It themes the images and delete menu by region, shows the
 * level name, toggles the play and save group, and shows error messages that fade out. An error
 * can be a localisation key looked up in the error table. Any running fade is stopped before a new
 * one starts, so each new error shows at full opacity and restarts the timer.
 */
#region

using System.Collections;
using System.Collections.Generic;
using GaldeRex;
using GaldeRex.Coroutines;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

#endregion

public class LevelEditorUI : MonoBehaviour
{
    [SerializeField] private string error_table_name = "ErrorMessages";

    [Header("References")]
    [SerializeField] private TMP_InputField level_name_input_field;
    [SerializeField] private CanvasGroup play_save_group;
    [SerializeField] private TMP_Text error_text;
    [SerializeField] private CanvasGroup error_group;

    [SerializeField] private Transition transition;

    [Header("Image References")]
    [SerializeField] private Image background_image;
    [SerializeField] private Image foreground_image;
    [SerializeField] private Image btm_button_image;
    [SerializeField] private Image lvl_name_image;
    [SerializeField] private List<Image> buttons;
    [SerializeField] private ConfirmDeleteMenu delete_menu;
    [SerializeField] private RegionSprite scene_name;

    private Maybe<Coroutine> error_msg_coroutine = new();

    public void setTheme(Regions _region)
    {
        background_image.sprite = SpriteHandler.instance.getBackground(_region);
        foreground_image.sprite = SpriteHandler.instance.getForeground(_region);

        btm_button_image.sprite = SpriteHandler.instance.getTreeButtonSprite(_region);

        var sprite = SpriteHandler.instance.getUIButtonSprite(_region);

        lvl_name_image.sprite = sprite;
        buttons.ForEach(_b => _b.sprite = sprite);

        delete_menu.changeTheme(_region);

        scene_name.setRegion((int) _region);
    }

    public void setLevelName(string _level_name)
    {
        level_name_input_field.text = _level_name;
    }

    public void backToMenu() => transition.startLevelTransition(() => GameHandler.instance.loadScene("MainMenuScene"));

    /// <summary>
    /// Only interactivity changes; the group stays visible while disabled.
    /// </summary>
    public void setPlayAndSaveButtons(bool _interactable) => play_save_group.interactable = _interactable;

    public void displayError(string _error, bool _localised)
    {
        if (_localised)
        {
            string error_reason = LocalizationSettings.StringDatabase.GetLocalizedString(error_table_name, _error);

            // The raw key is kept when the lookup returns null or text containing the
            // missing-translation message.
            if (error_reason != null && !error_reason.Contains("Error: No translation found"))
            {
                _error = error_reason;
            }
        }

        error_text.text = _error;
        error_group.alpha = 1;

        CoroutineLibrary.stopCoroutineIfSome(error_msg_coroutine, this);
        error_msg_coroutine = CoroutineLibrary.start(error_msg_coroutine, fadeMsg(), this);
    }

    /// <summary>
    /// After a wait of 1f, fades the error group's alpha to 0 over 3.5f with ease-in-out.
    /// </summary>
    private IEnumerator fadeMsg()
    {
        yield return CoroutineLibrary.wait(1f);
        yield return CoroutineLibrary.fadeGroup(error_group, 0, 3.5f, Extensions.easeInOutFunc);
    }
}
