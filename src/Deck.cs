/*
 * A pile of two or more cards stored top first, with index 0 as the top card.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;

public class Deck : AbstractDeck
{
    bool is_visible = true;

    List<CardData> cards;

    public Deck(CardData _top_card, CardData _bottom_card)
    {
        cards = new List<CardData>() { _top_card, _bottom_card };
    }

    public Deck(List<CardData> _cards, bool _visible = true)
    {
        // The given list is kept by reference, and getAllCards returns this same list.
        cards = _cards;
        is_visible = _visible;
    }

    public override CardData Top_card => cards[0];

    public override bool Visible => is_visible;

    public override int Cards_in_deck => cards.Count;

    public CardData getCard(int _pos_from_top) => cards[_pos_from_top];

    public override Maybe<AbstractDeck> removeTopCard()
    {
        cards.RemoveAt(0);
        
        // Once removal leaves one card, the pile collapses into a single-card deck built by
        // CardsHelper, and the caller must switch to that result; otherwise this same Deck is
        // returned.
        if (cards.Count <= 1) return CardsHelper.createAbstractDeck(cards[0], Visible).maybe();

        return this.maybe<AbstractDeck>();
    }

    protected override void modifyTopCard(CardData _card) => cards[0] = _card;

    public override bool tryMakeVisible()
    {
        is_visible = true;
        return true;
    }

    public override List<CardData> getAllCards() => cards;
}
