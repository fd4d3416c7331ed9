using System.Collections;
using GaldeRex;
using GaldeRex.Coroutines;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;

/// <summary>
/// Shows a short localised reminder of a rule the last move broke, while the advice setting is on.
/// </summary>
public class TutorialBox : MonoBehaviour
{
    public enum Reminders
    {
        PLACING_DECKS,
        STACKING_DECKS
    }

    /// <summary>
    /// Localisation table holding one text per reminder, keyed by the reminder's name.
    /// </summary>
    [SerializeField] private string table_name = "UI_Text";

    [Header("References")]
    [SerializeField] private TMP_Text reminder_text;
    [SerializeField] private CanvasGroup group;

    [Header("Settings")]
    [SerializeField] private float show_duration = 4f;

    private Maybe<Coroutine> show_coroutine = new Maybe<Coroutine>();

    public void showReminder(Reminders _reminder)
    {
        if (!SettingsHandler.advice) return;

        reminder_text.text = LocalizationSettings.StringDatabase.GetLocalizedString(table_name, _reminder.ToString());
        show_coroutine = CoroutineLibrary.stopCoroutineIfSome(show_coroutine, this);
        show_coroutine = CoroutineLibrary.start(show_coroutine, showForAWhile(), this);
    }

    private IEnumerator showForAWhile()
    {
        group.alpha = 1;
        yield return CoroutineLibrary.wait(show_duration);
        yield return group.fadeGroup(0, 0.5f);
    }
}
