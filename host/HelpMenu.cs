using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using UnityEngine.Video;
using static Make;

/// <summary>
/// The help menu both the main menu and a level hold: core, card and deck sections that switch with
/// a fade; the card section has the card calculator (a new card each time it opens, and the cards it
/// goes on) and a looping video. Its texts come from the UI_Text table and follow the language.
/// </summary>
static class HelpMenu
{
    public static HelperMenu build(Transform _canvas)
    {
        CanvasGroup panel_group = Make.panel("help-menu", _canvas, false);
        Transform panel = panel_group.transform;
        CanvasGroup sections = Make.panel("help-sections", panel, true);
        GameObject core = ui("help-core-section", sections.transform), card = ui("help-card-section", sections.transform), deck = ui("help-deck-section", sections.transform);
        localizedText("help-core-text", core.transform, "Help_Core");
        localizedText("help-card-text", card.transform, "Help_Cards");
        localizedText("help-deck-text", deck.transform, "Help_Decks");

        CardResult small_card = Engine.prefab(() => Pieces.cardResult("goes-on-card", null));
        GameObject goes_on = ui("goes-on", card.transform);
        add<CardCalculator>(card, ("on_put", (RectTransform)goes_on.transform), ("card_visuals", Pieces.cardResult("your-card", card.transform)), ("small_card", small_card));
        GameObject video = ui("help-video", card.transform);
        add<LoopWithPause>(video, ("video_player", add<VideoPlayer>(video, ("length", 4.0))), ("pause_length", 1.5f));
        card.SetActive(false);
        deck.SetActive(false);

        HelperMenu menu = add<HelperMenu>(panel_group.gameObject, ("menu_group", panel_group), ("core_section", core), ("card_section", card),
                                          ("deck_section", deck), ("section_group", sections));
        button("help-core", panel, menu.openCoreSection);
        button("help-cards", panel, menu.openCardSection);
        button("help-decks", panel, menu.openDeckSection);
        button("help-close", panel, menu.closeMenu);
        button("help", _canvas, menu.openMenu);
        return menu;
    }

    /// <summary>A text showing a UI_Text key in the selected language, changed with it as a scene's
    /// listener would.</summary>
    private static TMP_Text localizedText(string _name, Transform _parent, string _key)
    {
        TMP_Text shown = text(_name, _parent, LocalizationSettings.StringDatabase.GetLocalizedString("UI_Text", _key));
        onLocaleChanged(shown, () => shown.text = LocalizationSettings.StringDatabase.GetLocalizedString("UI_Text", _key));
        return shown;
    }
}
