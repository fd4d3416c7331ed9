/*
 * Runs the level-complete menu for levels played from the editor. A frame after start it destroys
 * itself unless the level came from the editor; otherwise it prefills the name field. Renames
 * write into the GameHandler's editor level, and save results show a message that fades through
 * one tracked coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GaldeRex;
using GaldeRex.Coroutines;

public class LevelCompletedUI : SceneChangeMenu
{
    //Setting
    //References
    [Header("LC References")]
    [SerializeField] private TMP_InputField level_name; //Filled with what you enter in the editor if the level comes from there.
    [SerializeField] private Button save_level_button; //non active if level_name has less than two characters
    [SerializeField] private CanvasGroup background_group;

    //Text
    [SerializeField] private CanvasGroup text_group;
    [SerializeField] private TMP_Text save_success_text;
    [SerializeField] private TMP_Text save_fail_text;

    //P/T Variables
    Maybe<Coroutine> text_coroutine = new Maybe<Coroutine>();

    //Functions
    private void Start()
    {
        CoroutineLibrary.start(checkLevelEditor(), this);
    }
    //To Call, when level name change input feild change
    public void levelNameChange(string _name)
    {
        // Fetches the current level, renames it and stores it back as the editor level to load, so
        // the new name travels with the level.
        LevelDesignSaveData data = GameHandler.instance.getLevel();
        data.name = _name;
        GameHandler.instance.setLevelEditorLevelToLoad(data);
        save_level_button.interactable = _name.Length > 1; //cant save a level with empty/one character name
    }
    public void onSaveSuccess(bool _publish)
    {
        save_success_text.text = $"Level {(_publish ? "Published!" : "Saved!")}";
        save_success_text.gameObject.SetActive(true);
        save_fail_text.gameObject.SetActive(false);

        // Any fade still running is stopped first, so an earlier message's fade cannot hide the
        // new one early; success stays fully visible for 1 second before fading.
        CoroutineLibrary.stopCoroutineIfSome(text_coroutine, this);
        text_coroutine = CoroutineLibrary.start(fadeText(1), this).maybe();
    }
    public void onSaveFail(string _error)
    {
        save_fail_text.text = $"Level failed to save or publish!\nError: {_error}";
        save_fail_text.gameObject.SetActive(true);
        save_success_text.gameObject.SetActive(false);

        CoroutineLibrary.stopCoroutineIfSome(text_coroutine, this);
        // Errors stay readable for 10 seconds before the fade begins.
        text_coroutine = CoroutineLibrary.start(fadeText(10), this).maybe();
    }

    private IEnumerator fadeText(float _wait_duration)
    {
        text_group.alpha = 1;
        yield return CoroutineLibrary.wait(_wait_duration);
        yield return CoroutineLibrary.fadeGroup(text_group, 0, 1);
        // Clearing the handle once the fade ends keeps the next stop call from targeting a
        // finished coroutine.
        text_coroutine = new Maybe<Coroutine>();
    }

    private IEnumerator checkLevelEditor()
    {
        // Waiting until the end of the frame lets the check run after the Start calls and
        // GameHandler changes made earlier in this frame.
        yield return new WaitForEndOfFrame();
        if (!GameHandler.instance.level_from_editor)
        {
            Destroy(gameObject);
            yield break;
        }

        // Nothing is prefilled for a level still called Untitled, so the field keeps its current
        // text.
        if (level_name == null || GameHandler.instance.getLevel().name == "Untitled") { yield break; }
        level_name.text = GameHandler.instance.getLevel().name;
        save_level_button.interactable = GameHandler.instance.getLevel().name.Length > 1; //cant save a level with empty/one character name
    }

    protected override void onMenuOpen()
    {
        base.onMenuOpen();
        // Raycast blocking and interactivity are switched on here and off on close, so the
        // background only catches input while this menu is shown.
        background_group.interactable = true;
        background_group.blocksRaycasts = true;
        CoroutineLibrary.start(CoroutineLibrary.fadeGroup(background_group, 1, 0.25f), this);
    }
    protected override void onMenuClose()
    {
        base.onMenuClose();
        background_group.interactable = false;
        background_group.blocksRaycasts = false;
        CoroutineLibrary.start(CoroutineLibrary.fadeGroup(background_group, 0f, 0.25f), this);
    }
}
