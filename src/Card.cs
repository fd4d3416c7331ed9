/*
 * A single-card pile holding one CardData and a visibility flag; it can't lose its top card, so
 * removeTopCard always returns an empty Maybe.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;

public class Card : AbstractDeck
{
    bool is_visible;
    CardData card;

    public override CardData Top_card => card;

    public override int Cards_in_deck => 1;

    public override bool Visible => is_visible;

    public override List<CardData> getAllCards() => card.makeListFromItem();

    /// <summary>
    /// Cards built from a colour and a value start hidden, since is_visible keeps its default
    /// false.
    /// </summary>
    public Card(CardColours _colour, int _value)
    {
        card = new CardData(_colour, _value);
    }

    public Card(CardData _card, bool _visible = false)
    {
        card = _card;
        is_visible = _visible;
    }

    public override Maybe<AbstractDeck> removeTopCard()
    {
        return new Maybe<AbstractDeck>();
    }

    protected override void modifyTopCard(CardData _card)
    {
        card = _card;
    }

    public override bool tryMakeVisible()
    {
        is_visible = true;
        return true;
    }
}
