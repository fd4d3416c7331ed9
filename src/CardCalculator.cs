/*
 * Builds the player's card for a card-rules screen and lists which cards may be put on it and
 * which it may be put on. setUp draws a new random non-purple card that differs from the previous
 * one, shows it, and rebuilds the small preview cards under on_put from getCardsOnPut.
 * Instantiated previews are tracked per parent so the next setUp can destroy them all.
 */
using GaldeRex;
using System;
using System.Linq;
using UnityEngine;
using static GaldeRex.Extensions;
using System.Collections.Generic;

public class CardCalculator : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private RectTransform on_put;
    [SerializeField]
    private CardResult card_visuals;

    [Header("Prefabs")]
    [SerializeField]
    private CardResult small_card;

    private CardData user_card;

    private Dictionary<RectTransform, List<CardResult>> small_cards = new Dictionary<RectTransform, List<CardResult>>();

    private void OnEnable() => setUp();

    public void setUp()
    {
        CardData old_card = user_card;
        // Draws again until the new card no longer equals the previous one under ==; the
        // recolouring happens inside the loop, so the comparison sees the final colour.
        while (old_card == user_card)
        {
            user_card = new CardData(GameHandler.instance.random);
            if (user_card.colour == CardColours.PURPLE)
                user_card.colour = addAll(new List<CardColours>()).remove(CardColours.PURPLE).getRandomElementFromList(GameHandler.instance.random);
        }

        card_visuals.setUp(user_card);
        setUpSmallCards();
    }

    public List<CardData> getCardsPutOn()
        => makeListFromItem(new CardData(CardColours.GREEN, user_card.value))
        .maybeAdd(() => user_card.value < LevelHelper.highest_number, () => new CardData(CardColours.BLUE, user_card.value + 1))
        .maybeAdd(() => user_card.value > 0, () => new CardData(CardColours.RED, user_card.value - 1));

    public List<CardData> getCardsOnPut()
    {
        switch(user_card.colour)
        {
            // Blue accepts every colour at one lower value, red at one higher, green at the same
            // value, and purple nothing. The ends of the range return an empty list instead of
            // going out of range.
            case CardColours.BLUE:
                if (user_card.value == 0) return new List<CardData>();
                return addAll(new List<CardColours>()).Select(_c => new CardData(_c, user_card.value - 1)).ToList();
            case CardColours.RED:
                if (user_card.value == LevelHelper.highest_number) return new List<CardData>();
                return addAll(new List<CardColours>()).Select(_c => new CardData(_c, user_card.value + 1)).ToList();
            case CardColours.GREEN:
                return addAll(new List<CardColours>()).Select(_c => new CardData(_c, user_card.value)).ToList();
            case CardColours.PURPLE: return new List<CardData>();
            default:
                throw new Exception($"User Card colour '{user_card.colour}' is not set up in getCardsOnPut()!");
        }
    }

    public void setUpSmallCards()
    {
        // Previews under every tracked parent are destroyed, not only under on_put, before the
        // dictionary is cleared.
        foreach(KeyValuePair<RectTransform, List<CardResult>> parent in small_cards)
            parent.Value.ForEach(_c => Destroy(_c.gameObject));
        small_cards.Clear();
        createSmallCards(getCardsOnPut(), on_put);
    }

    public void createSmallCards(List<CardData> _card, RectTransform _parent)
    {
        // Adds to any list already kept for this parent rather than replacing it, so repeated
        // calls stack previews until setUpSmallCards clears them.
        if (!small_cards.ContainsKey(_parent))
            small_cards[_parent] = new List<CardResult>();

        _card.ForEach(_c =>
            {
                CardResult card = Instantiate(small_card, _parent);
                card.setUp(_c);
                small_cards[_parent].add(card);
            }
        );
    }
}
