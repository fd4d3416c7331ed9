/*
 * Shows one board stack as child CardObjects and animates it being lifted, dragged, dropped,
 * merged and hovered. The cards list runs from top (index 0) to bottom, and each card's screen
 * offset and sorting order are derived from its index. onClick and onDrag pass the deck and its
 * stored grid position to the callback given to setUpSelectedCallback, while onPickUp and
 * onPutDown start the matching animations. movement_coroutine and hover_coroutine hold the running
 * animations so a new one can stop the old, and input is ignored while a movement is running.
 */
using GaldeRex;
using GaldeRex.Coroutines;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class DeckObject : MonoBehaviour
{
    /// <summary>
    /// Cap on offset steps, so tall stacks stop spreading diagonally after six cards.
    /// </summary>
    const int maxDeckDisplacement = 6;

    [Header("References")]
    [SerializeField] private SortingGroup deck_group;
    [SerializeField] private GameObject input_handler;

    [Header("Prefabs")]
    [SerializeField] private CardObject card_prefab;

    private Vector2Int grid_pos;
    /// <summary>
    /// Index 0 is the top card; setCardSortingGroup, checkSelf and pickUpTopCard all rely on this
    /// order.
    /// </summary>
    private List<CardObject> cards;

    private Action<DeckObject, Vector2Int, bool> selected_callback;
    public bool can_interact = false;
    /// <summary>
    /// Starts true; onClick clears it, onDrag sets it, and onPickUp reads it to choose between the
    /// lift and the follow-the-mouse animation.
    /// </summary>
    public bool is_dragging { get; private set; } = true;

    private Maybe<Coroutine> movement_coroutine = new Maybe<Coroutine>();
    private Maybe<Coroutine> hover_coroutine = new Maybe<Coroutine>();

    /// <summary>
    /// Outline restored on put-down and hover exit; only setOutline with _set_base_state true
    /// changes it.
    /// </summary>
    private OutlineState base_state = OutlineState.INACTIVE;
    public bool isDeckPicked { get; private set; } = false;

    public int Cards_Remaining
    {
        get
        {
            return cards.Count;
        }
    }

    /// <summary>
    /// With false the CardObjects stay alive and only leave the list; with true each GameObject is
    /// destroyed before the list is cleared.
    /// </summary>
    public void reset(bool _destroy_cards = true)
    {
        if (_destroy_cards)
        {
            cards.ForEach((_c) =>
            {
                Destroy(_c.gameObject);
            });
        }
        cards.Clear();
    }

    /// <summary>
    /// Adopts an existing CardObject as the only card: the deck moves to the card's world position
    /// and the card is then zeroed locally, so it stays where it was on screen.
    /// </summary>
    public void setUp(CardObject _object)
    {
        cards = _object.makeListFromItem();
        _object.transform.SetParent(this.transform);
        this.transform.position = _object.transform.position;
        _object.transform.localPosition = Vector3.zero;
        _object.transform.localScale = Vector3.one;
    }

    public void setUp(AbstractDeck _deck)
    {
        if (_deck is Card)
        {
            setUp(_deck as Card);
        }
        else
        {
            setUp(_deck as Deck);
        }
    }

    public void setUp(Card _card)
    {
        cards = new List<CardObject>();
        instantiateCardObject(_card.Top_card, _card.Visible, 0);
    }

    public void setUp(Deck _deck)
    {
        cards = new List<CardObject>();
        // The top card (a = 0) gets the largest _pos, and the bottom card gets 0, as a single card
        // does; the offset is still capped by maxDeckDisplacement.
        for(int a = 0; a < _deck.Cards_in_deck; a++)
        {
            instantiateCardObject(_deck.getCard(a), _deck.Visible, (_deck.Cards_in_deck - a - 1));
        }
    }

    public void setUpSelectedCallback(Action<DeckObject, Vector2Int, bool> _callback)
    {
        selected_callback = _callback;
    }

    public void updatePosition(Vector2Int _grid_pos)
    {
        grid_pos = _grid_pos;
    }

    public void makeVisible()
    {
        cards.ForEach((_c) =>
        {
            _c.makeVisible(false);
        });
    }

    private CardObject instantiateCardObject(CardData _card, bool _visible, int _pos = 0)
    {
        CardObject obj = Instantiate(card_prefab);
        obj.transform.parent = this.transform;
        // Each step shifts 0.06 right and 0.06 down; e.g. _pos 3 gives (0.18, -0.18, 0), and _pos
        // 9 is capped to 6, giving (0.36, -0.36, 0).
        obj.transform.localPosition = new Vector3(0.06f, -0.06f, 0) * Mathf.Min(_pos, maxDeckDisplacement);
        obj.setUp(_card, _visible, _pos);
        cards.Add(obj);
        return obj;
    }

    /// <summary>
    /// Moves the top card into a new DeckObject made from _prefab, parented beside this one. Needs
    /// at least one card, since cards[0] throws on an empty list.
    /// </summary>
    public DeckObject pickUpTopCard(DeckObject _prefab)
    {
        CardObject card = cards[0];
        cards.RemoveAt(0);
        DeckObject obj = Instantiate(_prefab);
        obj.setUp(card);
        obj.transform.SetParent(this.transform.parent);
        return obj;
    }

    public DeckObject addCards(List<CardObject> _objects, bool _above = true)
    {
        // With _above true the incoming cards end up at the front of the list, on top; with false
        // they go below.
        cards = _above?_objects.addRange(cards):cards.addRange(_objects); // add in other order = opposite
        setCardSortingGroup();
        return this;
    }

    public DeckObject combine(DeckObject _on_top)
    {
        // The animation gets a copy of the incoming list taken before addCards merges it.
        combineCoroutine(_on_top.cards.copyList()).start(this);
        addCards(_on_top.cards);
        Destroy(_on_top.gameObject);
        return this;
    }

    /// <summary>
    /// Raises the deck to the PickedUp layer, reparents the incoming cards, settles them 0.05 s
    /// apart, waits 0.2 s and returns to the Decks layer.
    /// </summary>
    private IEnumerator combineCoroutine(List<CardObject> _objects)
    {
        setSortingLayer("PickedUp");

        _objects.ForEach((_c) =>
        {
            _c.transform.SetParent(this.transform);
        });
        int initial_card_count = cards.Count;
        // a walks from the last object while index counts up from 0, so the bottom incoming card
        // lands first; e.g. with initial_card_count 2 and three objects, objects[2], [1], [0] get
        // offset steps 2, 3 and 4.
        for (int a = _objects.Count - 1; a >= 0; a--)
        {
            int index = _objects.Count - (a + 1);
            _objects[a].placeOnDeck(new Vector3(0.06f, -0.06f, 0) * Mathf.Min(maxDeckDisplacement, (index + initial_card_count)));
            yield return CoroutineLibrary.wait(0.05f);
        }

        yield return CoroutineLibrary.wait(0.2f);
        setSortingLayer("Decks");
    }

    private void setCardSortingGroup()
    {
        // Top card gets the highest order; e.g. three cards get 3, 2 and 1.
        for (int a = 0; a < cards.Count; a++)
        {
            cards[a].setSortingOrder(cards.Count - a);
        }
    }

    /// <summary>
    /// Patches the top card in place when it differs, then runs the full comparison; if that still
    /// fails, all card objects are destroyed and rebuilt from _deck.
    /// </summary>
    public void checkAndSetSelf(AbstractDeck _deck)
    {
        if (cards.Count > 0 && _deck.Top_card != cards[0].card)
        {
            modifyTopCard(_deck.Top_card);
        }
        if (!checkSelf(_deck))
        {
            Debug.LogError($"Resetting!");
            reset();
            setUp(_deck);
        }
    }

    /// <summary>
    /// A count mismatch fails first; a Deck is then compared card by card in index order, any other
    /// deck on its top card only.
    /// </summary>
    public bool checkSelf(AbstractDeck _deck)
    {
        if (_deck.Cards_in_deck != cards.Count)
        {
            return false;
        }
        if (_deck is Deck)
        {
            Deck deck = _deck as Deck;
            for (int a = 0; a < deck.Cards_in_deck; a++)
            {
                if (cards.Count <= a || deck.getCard(a) != cards[a].card)
                {
                    return false;
                }
            }
            return true;
        }
        return _deck.Top_card == cards[0].card;
    }

    public void modifyTopCard(CardData _data)
    {
        cards[0].modifyCard(_data);
    }

    public void setSortingLayer(string _layer)
    {
        deck_group.sortingLayerName = _layer;
    }

    public void setDragging(bool _drag)
    {
        is_dragging = _drag;
    }

    /// <summary>
    /// A click clears is_dragging so a later onPickUp plays the lift animation. Needs
    /// setUpSelectedCallback to have been called first.
    /// </summary>
    public void onClick(bool _input)
    {
        if (!InputHandler.instance.canClickOnNew() || movement_coroutine.is_some)
        {
            return;
        }
        is_dragging = false;
        selected_callback.Invoke(this, grid_pos, _input);
    }

    public void onDrag(bool _input)
    {
        if (!InputHandler.instance.canClickOnNew() || movement_coroutine.is_some)
        {
            return;
        }
        is_dragging = true;
        selected_callback.Invoke(this, grid_pos, _input);
    }

    /// <summary>
    /// Stops any running move and hover before starting the new animation; selected() ends on its
    /// own, but draged() loops until stopped here or in onPutDown.
    /// </summary>
    public void onPickUp()
    {
        setSortingLayer("PickedUp");
        setOutline(OutlineState.ACTIVE);
        movement_coroutine.doActionIfSome((_c) =>
        {
            StopCoroutine(_c);
        });
        hover_coroutine.stopCoroutineIfSome(this);
        if (is_dragging)
        {
            movement_coroutine = draged().start(this).maybe();
        }
        else
        {
            movement_coroutine = selected().start(this).maybe();
        }
    }

    public void onPutDown(Vector2Int _grid_pos)
    {
        setOutline(base_state);
        updatePosition(_grid_pos);
        movement_coroutine.doActionIfSome((_c) =>
        {
            StopCoroutine(_c);
        });
        movement_coroutine = putDownToPosition(_grid_pos).start(this).maybe();
    }

    /// <summary>
    /// Leaving is handled even when can_interact is false, so the deck still shrinks back to scale
    /// 1.
    /// </summary>
    public void onHover(bool _enter)
    {
        if (isDeckPicked)
        {
            return;
        }
        if (_enter && !can_interact)
        {
            return;
        }
        setOutline(_enter ? OutlineState.SELECTED : base_state);
        hover_coroutine.stopCoroutineIfSome(this);
        hover_coroutine = CoroutineLibrary.scaleTransform(transform, _enter ? 1.01f : 1f, 0.25f, (_v) => _v.easeInOutFunc()).start(this).maybe();
    }

    public void setOutline(OutlineState _state, bool _set_base_state = false)
    {
        // The null check skips destroyed Unity objects.
        cards.ForEach(_c => { if (_c != null) { _c.setOutline(_state); } });
        if (_set_base_state)
        {
            base_state = _state;
        }
    }

    public void deactivateDeck()
    {
        input_handler.SetActive(false);
    }

    public void web(bool _web)
    {
        cards.ForEach(_c => _c.webCard(_web));
    }

    public void unweb()
    {
        cards.ForEach(_c => _c.unwebCard());
    }

    /// <summary>
    /// After the lift, movement_coroutine is cleared so clicks are accepted again; selectOnClick
    /// runs alongside and reports the next mouse release.
    /// </summary>
    private IEnumerator selected()
    {
        isDeckPicked = true;
        selectOnClick().start(this);
        yield return moveAndScale(transform.position + new Vector3(0, 0.1f), new Vector3(1.1f, 1.1f), 0.35f);
        movement_coroutine = new Maybe<Coroutine>();
    }

    private IEnumerator draged()
    {
        isDeckPicked = true;
        selectOnClick().start(this);
        CoroutineLibrary.scaleTransform(transform, 1.1f, 0.2f, _v => _v.easeInOutFunc()).start(this);
        yield return CoroutineLibrary.moveTransformToMovingTargetGlobal(transform, InputHandler.instance.getMousePosition, 0.35f, _v => _v.easeInOutFunc());
        while (true)
        {
            yield return transform.position = InputHandler.instance.getMousePosition();
        }
    }

    private IEnumerator selectOnClick()
    {
        yield return InputHandler.instance.waitForMouseClickUp();
        selected_callback.Invoke(this, grid_pos, true);
    }

    /// <summary>
    /// Sorting layer and isDeckPicked reset only after the flight, so hover stays blocked
    /// meanwhile.
    /// </summary>
    private IEnumerator putDownToPosition(Vector2Int _grid_pos)
    {
        yield return moveAndScale(BoardHelper.gridToWorldPos(_grid_pos), Vector3.one, 0.25f);
        setSortingLayer("Decks");
        isDeckPicked = false;
        movement_coroutine = new Maybe<Coroutine>();
    }

    /// <summary>
    /// Moves and scales together on one eased value, then snaps to the exact targets so the last
    /// frame leaves no gap.
    /// </summary>
    private IEnumerator moveAndScale(Vector3 _target, Vector3 _scale_target, float _duration)
    {
        Vector3 start_pos = transform.position;
        Vector3 diff_pos = _target - start_pos;
        Vector3 start_scale = transform.localScale;
        Vector3 diff_scale = _scale_target - start_scale;

        yield return CoroutineLibrary.doActionForTime((_v) =>
        {
            float value = _v.easeInOutFunc();
            transform.localScale = start_scale + diff_scale * value;
            transform.position = start_pos + diff_pos * value;
        }, _duration);
        transform.position = _target;
        transform.localScale = _scale_target;
    }
}
