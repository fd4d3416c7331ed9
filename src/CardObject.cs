/*
 * Shows one card in the scene: setUp draws either its face or its back. Whether the number sprite
 * is enabled then serves as the record of whether the face is showing. Changing the card redraws
 * only a visible face, with a colour crossfade, and placing it on a deck moves and rescales it
 * over a quarter second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex.Coroutines;
using GaldeRex;

public class CardObject : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    UnityEngine.Rendering.SortingGroup sorting_group;
    [SerializeField]
    CardVisual card_background;
    [SerializeField]
    SpriteRenderer card_number;

    public CardData card;

    public void setUp(CardData _card, bool _visible, int _pos = 0)
    {
        card = _card;
        sorting_group.sortingOrder = _pos;
        if (_visible) makeVisible();
        else
        {
            card_number.enabled = false;
            card_background.setUpCardVisuals(card.colour, _visible);
        }
    }

    public void setSortingOrder(int _order)
    {
        sorting_group.sortingOrder = _order;
    }

    public void modifyCard(CardData _card)
    {
        card = _card;
        // A hidden card keeps its back; a visible one is redrawn through the crossfade path of
        // makeVisible.
        if (card_number.enabled) makeVisible(true);
    }

    public void makeVisible(bool _switch = false)
    {
        if (_switch) card_background.switchToColour(card.colour);
        else card_background.setUpCardVisuals(card.colour, true);
        card_number.sprite = SpriteHandler.instance.getCardNumber(card.value);
        card_number.enabled = true;
    }

    public void setOutline(OutlineState _state)
    {
        card_background.setOutlineState(_state);
    }

    public void placeOnDeck(Vector3 _position)
    {
        StartCoroutine(moveToDeck(_position));
    }

    IEnumerator moveToDeck(Vector3 _target)
    {
        // The scale runs alongside the move and is not awaited; both take 0.25 s, so they end
        // together.
        StartCoroutine(CoroutineLibrary.scaleTransform(transform, Vector3.one, 0.25f, Extensions.easeInOutFunc));
        yield return CoroutineLibrary.moveTransform(transform, _target, 0.25f, Extensions.easeInOutFunc);
    }

    public void webCard(bool _web)
    {
        card_background.web(_web);
    }

    public void unwebCard()
    {
        card_background.unweb();
    }
}
