/*
 * Models a pile of cards as either a single Card or a multi-card Deck behind one abstract type. It
 * is stored as a serializable list of CardData plus a visibility flag, and createDeck rebuilds the
 * pile from that through CardsHelper.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;

[System.Serializable]
public class DeckSaveData
{
    public List<CardData> cards;
    public bool visible;

    public DeckSaveData(List<CardData> _cards, bool _is_visible)
    {
        cards = _cards;
        visible = _is_visible;
    }

    public AbstractDeck createDeck() => CardsHelper.createAbstractDeck(cards, visible);
}


public abstract class AbstractDeck
{
    public abstract CardData Top_card { get; }

    public abstract int Cards_in_deck { get; }

    public abstract bool Visible { get; }

    /// <summary>
    /// True only for two or more cards; a single Card reports one.
    /// </summary>
    public bool Is_Deck => Cards_in_deck > 1;

    public void setTopcard(CardData _card) => modifyTopCard(_card);

    public abstract bool tryMakeVisible();

    public abstract Maybe<AbstractDeck> removeTopCard();

    public virtual DeckSaveData toSave() => new DeckSaveData(getAllCards().copyList(), Visible);

    public abstract List<CardData> getAllCards();

    protected abstract void modifyTopCard(CardData _card);
}
