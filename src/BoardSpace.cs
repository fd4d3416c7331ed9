using GaldeRex;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialised form of one board space; extra_data holds the target colour, the number, or the
/// button key depending on type.
/// </summary>
[System.Serializable]
public struct BoardSpaceSaveData
{
    public BoardSpace.SpaceType type;
    public STupple<int, int> position;
    public DeckSaveData occupant;
    public int extra_data;

    /// <summary>
    /// Button spaces pass their key in as extra data so it survives a save.
    /// </summary>
    public BoardSpaceSaveData(SpaceButtonGate _space, int _extra_data)
    {
        type = _space.Type;
        position = new STupple<int, int>(_space.grid_position.x, _space.grid_position.y);

        // An empty space saves a null occupant, which createBoardSpace reads back as no deck.
        occupant = null;
        if (_space.occupant.is_some)
        {
            occupant = _space.occupant.value.toSave();
        }

        extra_data = _extra_data;
    }

    public BoardSpaceSaveData(SpaceButtonTrigger _space, int _extra_data)
    {
        type = _space.Type;
        position = new STupple<int, int>(_space.grid_position.x, _space.grid_position.y);

        occupant = null;
        if (_space.occupant.is_some)
        {
            occupant = _space.occupant.value.toSave();
        }

        extra_data = _extra_data;
    }

    public BoardSpaceSaveData(BoardSpace _space)
    {
        type = _space.Type;
        position = new STupple<int, int>(_space.grid_position.x, _space.grid_position.y);

        occupant = null;
        if (_space.occupant.is_some)
        {
            occupant = _space.occupant.value.toSave();
        }
        
        extra_data = 0;
        // A used-up colour space reports NORMAL, so its colour is not saved and it reloads as a
        // plain space.
        if (_space.Type == BoardSpace.SpaceType.COLOUR_CHANGE) extra_data = (int)(_space as SpaceColour).change_colour;
        else if (_space.Type == BoardSpace.SpaceType.NUMBER_CHANGE) extra_data = (_space as SpaceNumber).change_number;
    }

    public BoardSpace createBoardSpace()
    {
        BoardSpace space;

        // Each space type must map to its own constructor here, or loading throws.
        switch (type)
        {
            case BoardSpace.SpaceType.NORMAL:
                space = new SpaceNormal(new Vector2Int(position.type_1, position.type_2));
                break;
            case BoardSpace.SpaceType.COLOUR_CHANGE:
                space = new SpaceColour(new Vector2Int(position.type_1, position.type_2), (CardColours)extra_data);
                break;
            case BoardSpace.SpaceType.NUMBER_CHANGE:
                space = new SpaceNumber(new Vector2Int(position.type_1, position.type_2), extra_data);
                break;
            case BoardSpace.SpaceType.BLOCKING:
                space = new SpaceBlock(new Vector2Int(position.type_1, position.type_2));
                break;
            case BoardSpace.SpaceType.BUTTON_TRIGGER:
                space = new SpaceButtonTrigger(new Vector2Int(position.type_1, position.type_2), extra_data);
                break;
            case BoardSpace.SpaceType.BUTTON_GATE:
                space = new SpaceButtonGate(new Vector2Int(position.type_1, position.type_2), extra_data);
                break;
            default:
                throw new ArgumentException($"Saved space type unknown! Please set up space type {type} in BoardSpaceSaveData.createBoardSpace()");
        }

        // The deck is written straight in, so no placement effects such as colour change or button
        // callbacks run.
        if (occupant != null) space.overrideDeck(occupant.createDeck());

        return space;
    }
}

/// <summary>
/// One grid cell; its occupant is a stack of cards or nothing.
/// </summary>
public abstract class BoardSpace
{
    public enum SpaceType
    {
        NORMAL,
        COLOUR_CHANGE,
        NUMBER_CHANGE,
        BLOCKING,
        BUTTON_TRIGGER,
        BUTTON_GATE
    }

    public Action<Vector2Int, SpaceType> on_space_changed;
    public Vector2Int grid_position { get; private set; }
    public List<BoardSpace> neighbours { get; private set; }
    public Maybe<AbstractDeck> occupant { get; protected set; } = new();
    /// <summary>
    /// Hidden decks cannot be lifted.
    /// </summary>
    public virtual bool CanPickUp { get { return !Empty && occupant.is_some && occupant.value.Visible; } }
    public virtual bool Empty { get { return !occupant.is_some; } }
    public abstract bool Traversable { get; }
    public abstract SpaceType Type { get; }

    public BoardSpace(Vector2Int _pos)
    {
        grid_position = _pos;
    }

    /// <summary>
    /// Neighbours may be set only once unless _force is given; a second set without it throws.
    /// </summary>
    public void setNeighbours(List<BoardSpace> _neighbours, bool _force = false)
    {
        if (!_force && neighbours != null) throw new Exception("Neighbours already defined! In BoardSpace.setNeighbours()!");

        neighbours = _neighbours;
    }

    public void setCallback(Action<Vector2Int, SpaceType> _on_space_change)
    {
        on_space_changed = _on_space_change;
    }

    public AbstractDeck pickUpDeck(bool _card)
    {
        if (!CanPickUp) throw new ArgumentException("Cannot pick up deck! Can pick up is set to false!");

        if (!occupant.is_some) throw new ArgumentException("Cannot pick up deck! No deck to pick up!");

        // Taking one card leaves the rest of the stack where it was.
        if (_card)
        {
            AbstractDeck card = CardsHelper.createAbstractDeck(occupant.value.Top_card, occupant.value.Visible);
            occupant = occupant.value.removeTopCard();
            // Button triggers use this hook to report the new state to their gates.
            onDeckPickUp();
            return card;
        }

        AbstractDeck deck = occupant.value;
        occupant = new();
        onDeckPickUp();
        return deck;
    }

    public bool canPlaceDeck(AbstractDeck _deck, bool _force = false)
    {
        if (!_force)
        {
            // A single card can always go on an empty space; a whole deck cannot.
            if (!_deck.Is_Deck && Empty) return true;
            // Otherwise the space needs a visible stack the top card can stack onto, plus the
            // subtype's own check.
            return occupant.is_some && occupant.value.Visible && CardsHelper.canStack(_deck.Top_card, occupant.value.Top_card) && spaceCheck(_deck);
        }

        return true;
    }

    public virtual bool spaceCheck(AbstractDeck _deck)
    {
        return true;
    }

    public void placeDeck(AbstractDeck _deck)
    {
        // The incoming deck is combined onto whatever already sits here.
        if (occupant.is_some) occupant = CardsHelper.combine(_deck, occupant.value).maybe();
        else occupant = _deck.maybe();

        onDeckPlaced(occupant.value);
    }

    public abstract void onDeckPlaced(AbstractDeck _deck);
    
    public virtual void onDeckPickUp() { }

    /// <summary>
    /// Sets the deck directly, skipping placement checks and callbacks.
    /// </summary>
    public void overrideDeck(AbstractDeck _deck)
    {
        occupant = _deck.maybe();
    }

    public void overrideDeleteDeck()
    {
        occupant = new();
    }

    public virtual BoardSpaceSaveData getSaveData()
    {
        return new(this);
    }

    /// <summary>
    /// Copies the occupant reference from a saved space, then lets the subtype restore its own
    /// state.
    /// </summary>
    public void undoMove(BoardSpace _space)
    {
        occupant = _space.occupant;
        undoMoveSpecial(_space);
    }

    protected abstract void undoMoveSpecial(BoardSpace _space);

    public virtual bool canMakeVisible()
    {
        return true;
    }
}
