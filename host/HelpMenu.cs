using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Make;

/// <summary>
/// The help menu both the main menu and a level hold: core, card and deck sections that switch with
/// a fade; the card section has the card calculator and a looping video.
/// </summary>
static class HelpMenu
{
    public static HelperMenu build(Transform _canvas)
    {
        CanvasGroup panel_group = Make.panel("help-menu", _canvas, false);
        Transform panel = panel_group.transform;
        CanvasGroup sections = Make.panel("help-sections", panel_group.transform, true);
        GameObject core = ui("help-core-section", sections.transform), card = ui("help-card-section", sections.transform), deck = ui("help-deck-section", sections.transform);
        text("help-core-text", core.transform, "Open a path from the bottom row to the top row.");
        text("help-deck-text", deck.transform, "A whole stack moves to a tile next to it, onto a card it stacks on.");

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
}
