using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using System;
using System.Linq;

/// <summary>
/// Keeps one DeckObject per occupied grid position and mirrors board changes onto them; the deck in
/// hand is held outside the dictionary until it is placed.
/// </summary>
public class ObjectController : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private LevelController               controller;
    [SerializeField]
    private LevelAudioController          audio_controller;
    [Header("Prefabs")]
    [SerializeField]
    private DeckObject                    deck_prefab;

    private Dictionary<Vector2Int, DeckObject> decks;
    private Maybe<DeckObject>             deck_in_hand = new Maybe<DeckObject>();



    /// <summary>
    /// Setting up the controller with the level
    /// </summary>
    /// <param name="_board"> The current board </param>
    public void setUp(Dictionary<Vector2Int, BoardSpace> _board)
    {
        // Only occupied spaces get a DeckObject, so every key in decks has an occupant when this
        // finishes.
        decks = _board.where(( _p, _s) => _s.occupant.is_some).select(createDeckObject);

        foreach (KeyValuePair<Vector2Int, DeckObject> entry in decks)
        {
            // Blocking spaces are webbed with true and closed button gates with false, so a gate
            // can later be unwebbed when its button opens it.
            if (_board[entry.Key].Type == BoardSpace.SpaceType.BLOCKING ) entry.Value.web(true);
            if (_board[entry.Key].Type == BoardSpace.SpaceType.BUTTON_GATE && (_board[entry.Key] is SpaceButtonGate) 
                && !(_board[entry.Key] as SpaceButtonGate).Open) entry.Value.web(false);
        }

        // Runs after webbing so the outlines reflect the final starting state.
        checkInteractability();
    }



    /// <summary>
    /// Sets the outline around the given spaces
    /// </summary>
    /// <param name="_spaces"> The spaces to be selected </param>
    public void setActiveSpaces(HashSet<BoardSpace> _spaces, OutlineState _wanted_state)
    {
        HashSet<Vector2Int>     grid_poss = _spaces.Select(_s => _s.grid_position).toHashSet();

        foreach (KeyValuePair<Vector2Int, DeckObject> entry in decks)
        {
            // Decks outside the given set are switched off, so each call replaces the previous
            // selection rather than adding to it.
            entry.Value.setOutline(grid_poss.Contains(entry.Key) ? _wanted_state : OutlineState.NONE);
        }
    }



    /// <summary>
    /// Called by the controller when a move has to be undone.
    /// </summary>
    /// <param name="_spaces"> The spaces that need to be replaced or swapped </param>
    public void onUndo(List<BoardSpace> _spaces)
    {
        // Each restored space falls into one of three cases: a deck exists and the space is
        // occupied, so it is rebuilt in place; a deck exists and the space is empty, so it is
        // destroyed; or no deck exists, so one is created.
        _spaces.ForEach(_s => 
        {
            if (decks.ContainsKey(_s.grid_position))
            {
                if (_s.occupant.is_some)
                {
                    // Reset comes before setUp so cards left over from the undone state are not
                    // kept.
                    decks[_s.grid_position].reset();
                    decks[_s.grid_position].setUp(_s.occupant.value);

                    // Only blocking webbing is restored here; button gate webbing is left alone.
                    if (_s.Type == BoardSpace.SpaceType.BLOCKING ) decks[_s.grid_position].web(true);

                    return;
                }
                else
                {
                    Destroy(decks[_s.grid_position].gameObject);
                    decks.Remove(_s.grid_position);

                    return;
                }
            }
            else
            {
                // Assumes the space is occupied, because createDeckObject reads occupant.value.
                decks[_s.grid_position] = createDeckObject(_s.grid_position, _s);
            }
        });
        checkInteractability();
    }



    /// <summary>
    /// Called by the controller when the user has won.
    /// </summary>
    public void onWin()
    {
        foreach (KeyValuePair<Vector2Int, DeckObject> entry in decks)
        {
            entry.Value.deactivateDeck();
        }
    }



    /// <summary>
    /// Called by the deck when it is selected
    /// </summary>
    /// <param name="_deck"> The deck that was selected </param>
    /// <param name="_pos"> The position of the deck that was selected </param>
    private void deckSelected(DeckObject _deck, Vector2Int _pos, bool _input)
    {
        if (deck_in_hand.is_some)
        {
            // While a deck is held, any click becomes a drop at the grid position nearest the
            // mouse, whichever deck raised the callback.
            Maybe<Vector2Int>   new_pos = BoardHelper.getClosestGridPos(controller.board, InputHandler.instance.getMousePosition());

            if (new_pos.is_some && controller.tryPlaceDeck(new_pos.value))
            {
                return;
            }
            else
            {
                Debug.Log("Failed placing deck at a new location, trying to place it back to its original position!");
                // Falls back to the position recorded by the controller for the held deck, passing
                // true as the second argument.
                controller.tryPlaceDeck(controller.deck_in_hand.value.Item2, true);
                
                return;
            }
        }

        deckOnBoardSelected(_deck, _pos, _input);
    }



    private void deckOnBoardSelected(DeckObject _deck, Vector2Int _pos, bool _card)
    {
        // The deck's world position has to map back to the key it was selected under, or the board
        // and the scene are out of step.
        if (BoardHelper.worldToGridPos(_deck.transform.position) != _pos) throw new ArgumentException("Decks position does not match grid pos provided!");
        if (!controller.board.ContainsKey(_pos) || controller.board[_pos].Empty || !controller.board[_pos].occupant.is_some)
                                                                            throw new ArgumentException($"Cannot select deck at position {_pos}. Position is empty or does not exist!"); 

        // A hidden deck on an accessible space is revealed instead of picked up, and that click
        // ends there.
        if (!controller.board[_pos].occupant.value.Visible && controller.checkIfSpacesIsAccessable(_pos))
        {
            if (controller.tryMakeVisible(_pos))
            {
                _deck.makeVisible();
                audio_controller.makeVisible();
            }

            return;
        }

        // A visible deck on a space that forbids pick up is ignored without raising an error.
        if (!controller.board[_pos].CanPickUp) return;

        // Failing here means can_interact or CanPickUp disagreed with the controller's own checks.
        if (!controller.tryPickUpDeck(_pos, _card)) throw new ArgumentException($"Tried to pick up deck at position {_pos} but failed! :/");
    }



    /// <summary>
    /// Creates a deck object.
    /// </summary>
    /// <param name="_pos"> The position of the deck in the grid </param>
    /// <param name="_deck"> The underlying deck </param>
    /// <returns> The DeckObject that was created </returns>
    private DeckObject createDeckObject(Vector2Int _pos, BoardSpace _deck)
    {
        // The parent and world position are set after setUp and updatePosition, so the grid
        // position is known before the deck is placed in the scene.
        DeckObject  deck_object = Instantiate(deck_prefab);

        deck_object.setUp(_deck.occupant.value);
        deck_object.setUpSelectedCallback(deckSelected);
        deck_object.updatePosition(_pos);

        deck_object.transform.SetParent(transform);
        deck_object.transform.position = BoardHelper.gridToWorldPos(_pos);

        return deck_object;
    }
    


    /// <summary>
    /// When the deck has been picked up.
    /// </summary>
    /// <param name="_pos"> The old position of the deck </param>
    /// <param name="_deck"> The deck that was picked up </param>
    public void onDeckPickUp(Vector2Int _pos, AbstractDeck _deck)
    {
        // A whole deck moves its own object; a single card is split off into a new object and the
        // source stays unless it is now empty.
        if (_deck.Is_Deck)
        {
            deck_in_hand = decks[_pos].maybe();
            decks.Remove(_pos);
        }
        else
        {
            deck_in_hand = decks[_pos].pickUpTopCard(deck_prefab).maybe();
            deck_in_hand.value.setUpSelectedCallback(deckSelected);
            // The split card takes over the source's drag state so a drag already under way
            // continues on the card.
            deck_in_hand.value.setDragging(decks[_pos].is_dragging);

            // A source left with zero cards is destroyed so no empty deck object stays in the
            // dictionary.
            if (decks[_pos].Cards_Remaining == 0)
            {
                Destroy(decks[_pos].gameObject);
                decks.Remove(_pos);
            }
        }

        deck_in_hand.value.onPickUp();
    }



    /// <summary>
    /// When the deck has been placed.
    /// </summary>
    /// <param name="_pos"> The new position of the deck </param>
    /// <param name="_deck"> The deck that was placed </param>
    public void onDeckPlaced(Vector2Int _pos, AbstractDeck _deck)
    {
        // Placing onto an existing deck merges the held one into it through combine, whose result
        // replaces the dictionary entry.
        if (decks.ContainsKey(_pos) && decks[_pos] != null)
        {
            decks[_pos] = decks[_pos].combine(deck_in_hand.value);
            deck_in_hand = new Maybe<DeckObject>();
            // checkAndSetSelf brings the object into line with the model deck after the merge or
            // move.
            decks[_pos].checkAndSetSelf(_deck);

            if (controller.board[_pos].Type == BoardSpace.SpaceType.BLOCKING ) decks[_pos].web(true);

            checkInteractability();
        }
        else 
        {
            decks[_pos] = deck_in_hand.value;
            decks[_pos].onPutDown(_pos);
            deck_in_hand = new Maybe<DeckObject>();

            decks[_pos].checkAndSetSelf(_deck);
            
            if (controller.board[_pos].Type == BoardSpace.SpaceType.BLOCKING ) decks[_pos].web(true);
            
            checkInteractability();
        }
    }



    public void setButton(BoardSpace _trigger, List<BoardSpace> _gates, bool _on)
    {
        _gates.ForEach(_gate => {
            // Only gates that hold a deck are touched; the open state comes from the gate itself,
            // not from _on.
            if (decks.ContainsKey(_gate.grid_position))
            {
                if ((_gate as SpaceButtonGate).Open)
                {
                    decks[_gate.grid_position].unweb();
                }
                else 
                {
                    decks[_gate.grid_position].web(false);
                }
            }
        });
    }



    /// <summary>
    /// A deck can be interacted with when it is visible and can be picked up, or when it is hidden
    /// on an accessible space that can be revealed; every entry needs an occupant.
    /// </summary>
    private void checkInteractability()
    {
        foreach (KeyValuePair<Vector2Int, DeckObject> entry in decks)
        {
            entry.Value.can_interact = controller.board[entry.Key].occupant.value.Visible  && controller.board[entry.Key].CanPickUp
                                       || (controller.checkIfSpacesIsAccessable(entry.Key) && !controller.board[entry.Key].occupant.value.Visible && controller.board[entry.Key].canMakeVisible());
            entry.Value.setOutline(entry.Value.can_interact ? OutlineState.SELECTED : OutlineState.NONE);
        }
    }
}
