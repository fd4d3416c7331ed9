/*
 * Owns the board of one level and applies the player's moves to it. Start picks the level data,
 * with debug overrides, and setUpBoard wires every space, marks the lowest row as start spaces and
 * the highest as end spaces, and computes which spaces are reachable from the start. A move is a
 * pick-up followed by a place: tryPickUpDeck holds one deck and lists where it may go, and
 * tryPlaceDeck validates the target, records the move for undo and checks for a win. Each step is
 * reported through inspector-set UnityEvents.
 */
using GaldeRex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class LevelController : MonoBehaviour
{
    public Dictionary<Vector2Int, BoardSpace> board { get; private set; } = new Dictionary<Vector2Int, BoardSpace>();
    UndoController undo_controller = new UndoController();
    public HashSet<BoardSpace> reachable_spaces { get; private set; } = new HashSet<BoardSpace>();
    /// <summary>
    /// Rebuilt from moveable_spaces on every read.
    /// </summary>
    public List<Vector2Int> moveable_positions => moveable_spaces.Select(_ms => _ms.grid_position).ToList();
    /// <summary>
    /// The held deck and the cell it came from; some only between a successful pick-up and place.
    /// </summary>
    public Maybe<(AbstractDeck, Vector2Int)> deck_in_hand { get; private set; } = new Maybe<(AbstractDeck, Vector2Int)>();
    public HashSet<BoardSpace> moveable_spaces { get; private set; } = new HashSet<BoardSpace>();

    [Header("Debug")]
    [SerializeField] private int level_to_load;
    [SerializeField] private bool debug;
    [SerializeField, ConditionalField("debug", false, true)] private TextAsset override_level;
    [SerializeField, ConditionalField("debug", false, true)] private bool from_editor;
    [SerializeField, ConditionalField("debug", false, true)] private bool override_from_editor;
    [Header("Callbacks")]
    [SerializeField] private UnityEvent<Dictionary<Vector2Int, BoardSpace>> on_set_up;
    [SerializeField] private UnityEvent<Vector2Int, BoardSpace.SpaceType> on_space_changed;
    [SerializeField] private UnityEvent<Vector2Int, AbstractDeck> on_pick_up;
    [SerializeField] private UnityEvent<Vector2Int, AbstractDeck> on_deck_placed;
    [SerializeField] private UnityEvent<List<BoardSpace>> on_undo;
    [SerializeField] private UnityEvent<BoardSpace, List<BoardSpace>, bool> on_board_change_state;
    [SerializeField] private UnityEvent<HashSet<BoardSpace>, OutlineState> on_activate_board;
    [SerializeField] private UnityEvent<RecursivePath> on_win;
    [SerializeField] private UnityEvent<TutorialBox.Reminders> need_reminder;

    public bool has_won { get; private set; } = false;
    private HashSet<BoardSpace> start_spaces;
    private HashSet<BoardSpace> end_spaces;

    public void Start()
    {
        if (debug)
        {
            if (override_from_editor || !GameHandler.instance.level_to_load.is_some || !GameHandler.instance.level_from_editor)
            {
                Debug.Log($"DEBUG ON! Setting level to text asset!");
                GameHandler.instance.debugLevel(override_level, from_editor);
            }
        }
        if (!GameHandler.instance.level_to_load.is_some)
        {
            // Logs the field plus one, while setLevelToLoad receives the raw field value.
            Debug.LogError($"LEVEL TO LOAD WAS NOT SOME! Setting debug lvl: {level_to_load + 1}");
            GameHandler.instance.setLevelToLoad(level_to_load);
        }

        LevelDesignSaveData level_data = GameHandler.instance.getLevel();

        setUpBoard(level_data.convertToLevel());

        // Added once, so every placed deck and every undo writes progress.
        if (GameHandler.instance.shouldSaveProgress())
        {
            on_deck_placed.AddListener((_a, _b) => { saveProgress(); });
            on_undo.AddListener((_a) => { saveProgress(); });
        }
    }

    public void setUpBoard(Dictionary<Vector2Int, BoardSpace> _board)
    {
        // Rows are classified by y: the lowest becomes the start spaces, whose occupants are
        // revealed, the highest the end spaces. On a single-row board the else-if makes every
        // space a start space only.
        int min_y = _board.getMin(false).y;
        int max_y = _board.getMax(false).y;
        start_spaces = new HashSet<BoardSpace>();
        end_spaces = new HashSet<BoardSpace>();
        foreach (var item in _board)
        {
            item.Value.setCallback(onSpaceChanged);
            item.Value.setNeighbours(item.Value.getNeighbours(_board), false);
            checkButtonSpace(item.Value, _board);
            if (item.Key.y == min_y)
            {
                start_spaces.Add(item.Value);
                if (item.Value.occupant.is_some)
                {
                    item.Value.occupant.value.tryMakeVisible();
                }
            }
            else if (item.Key.y == max_y)
            {
                end_spaces.Add(item.Value);
            }
            // Occupied blocking spaces outside the start row are revealed too; those in the start
            // row were handled above.
            if (item.Value.Type == BoardSpace.SpaceType.BLOCKING && item.Value.occupant.is_some)
            {
                if (item.Key.y != min_y)
                {
                    item.Value.occupant.value.tryMakeVisible();
                }
            }
        }

        // Reachability needs start_spaces, so it runs only after the loop has filled them.
        board = _board;
        calculateReachableSpaces();

        on_set_up.Invoke(_board);
        on_activate_board.Invoke(reachable_spaces, OutlineState.HALF_SELECTED);
    }

    private void checkButtonSpace(BoardSpace _space, Dictionary<Vector2Int, BoardSpace> _board)
    {
        if (_space.Type == BoardSpace.SpaceType.BUTTON_TRIGGER)
        {
            SpaceButtonTrigger trigger = _space as SpaceButtonTrigger;
            List<Vector2Int> gate_positions = BoardHelper.getPositionsOfGates(trigger, _board);
            // Each gate gets its trigger's position and a lookup that reads GateOpen from the
            // board when called, so it sees the trigger's current state.
            gate_positions.ForEach(_pos => (_board[_pos] as SpaceButtonGate).setCheckButton(trigger.grid_position, (_p) => (_board[_p] as SpaceButtonTrigger).GateOpen));
            trigger.setGatePosition(gate_positions);
            trigger.setTriggerCallback((_pos, _gate_pos, _on) =>
            {
                on_board_change_state.Invoke(board[_pos], _gate_pos.Select(_p => board[_p]).ToList(), _on);
            });
        }
    }

    public bool tryMakeVisible(Vector2Int _pos)
    {
        // A reveal becomes an undo step only when the space allows it and the occupant actually
        // turns visible.
        if (board[_pos].canMakeVisible() && board[_pos].occupant.value.tryMakeVisible())
        {
            undo_controller.addVisibleMove(board[_pos]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only ArgumentException from pickUpDeck becomes false; on success the navigable spaces for
    /// the held deck are computed from its source space and highlighted as ACTIVE.
    /// </summary>
    public bool tryPickUpDeck(Vector2Int _pos, bool _card)
    {
        try
        {
            pickUpDeck(_pos, _card);
            moveable_spaces = BoardHelper.getAllNavigatbleSpaces(board[_pos], deck_in_hand.value.Item1);
            on_activate_board.Invoke(moveable_spaces, OutlineState.ACTIVE);
            return true;
        }
        catch (ArgumentException _e)
        {
            Debug.Log($"Could not pick up deck: {_e}");
            return false;
        }
    }

    private void pickUpDeck(Vector2Int _pos, bool _card)
    {
        // Rejects a second pick-up, an unknown cell and an empty cell, each with an
        // ArgumentException that tryPickUpDeck catches.
        if (deck_in_hand.is_some)
        {
            throw new ArgumentException($"Trying to pick up a deck but there is already has a deck in hand.");
        }
        else if (!board.ContainsKey(_pos))
        {
            throw new ArgumentException($"Trying to pick up a deck from the space at {_pos} that does not exist!");
        }
        else if (!board[_pos].occupant.is_some)
        {
            throw new ArgumentException($"Trying to pick up a deck from the space at {_pos} but no deck exists on that space!");
        }
        // The undo snapshot is taken before the space changes, so it holds the state before the
        // pick-up.
        undo_controller.beforePickUp(board[_pos]);
        deck_in_hand = (board[_pos].pickUpDeck(_card), _pos).maybe();
        on_pick_up.Invoke(_pos, deck_in_hand.value.Item1);
    }

    public bool tryPlaceDeck(Vector2Int _pos, bool _force_empty = false)
    {
        try
        {
            placeDeck(_pos, _force_empty);
            moveable_spaces.Clear();
        }
        catch (ArgumentException _e)
        {
            Debug.Log($"Could not place deck: {_e}");
            // A failed drop keeps the pending pick-up record. The deck stays in hand, so the
            // player can try another space.
            return false;
        }
        // The undo move is committed only after a successful place, closing the pick-up and drop
        // records.
        undo_controller.addMove();
        on_activate_board.Invoke(reachable_spaces, OutlineState.HALF_SELECTED);
        if (checkWin())
        {
            // The win event carries the shortest path through the reachable spaces from a start to
            // an end space; has_won is set only after its listeners run.
            on_win.Invoke(PathHelper.getShortestPath(reachable_spaces, start_spaces, end_spaces));
            has_won = true;
        }
        return true;
    }

    private void placeDeck(Vector2Int _pos, bool _force_back_empty = false)
    {
        if (!deck_in_hand.is_some)
        {
            throw new ArgumentException($"Trying to place a deck but there is already no decks in hand");
        }
        else if (!board.ContainsKey(_pos))
        {
            throw new ArgumentException($"Trying to place a deck at the space at {_pos} that does not exist!");
        }
        else if (!board[_pos].canPlaceDeck(deck_in_hand.value.Item1, _force_back_empty))
        {
            // Reminders are requested only when the held item is a deck.
            if (deck_in_hand.value.Item1.Is_Deck)
            {
                need_reminder.Invoke(TutorialBox.Reminders.PLACING_DECKS);
            }
            throw new ArgumentException($"Cannot place deck in hand: (with top card: '{deck_in_hand.value.Item1.Top_card}') on board at pos {_pos}!");
        }
        else if (!moveable_positions.Contains(_pos) && deck_in_hand.value.Item2 != _pos)
        {
            if (deck_in_hand.value.Item1.Is_Deck)
            {
                need_reminder.Invoke(TutorialBox.Reminders.STACKING_DECKS);
            }
            throw new ArgumentException($"Cannot place deck in hand: (with top card: '{deck_in_hand.value.Item1.Top_card}') on board at pos {_pos}. Space cannot be reached by initial positions!");
        }
        // Snapshot first, then reachability is recomputed before on_deck_placed so its listeners,
        // including the save, see the updated board; the hand is cleared last.
        undo_controller.beforeDrop(board[_pos]);
        board[_pos].placeDeck(deck_in_hand.value.Item1);
        calculateReachableSpaces();
        on_deck_placed.Invoke(_pos, board[_pos].occupant.value);
        deck_in_hand = new Maybe<(AbstractDeck, Vector2Int)>();
    }

    public bool canUndoMove()
    {
        return undo_controller.previous_moves.Count > 0;
    }

    public bool tryUndoMove()
    {
        try
        {
            undoMove();
        }
        catch (Exception _e)
        {
            Debug.Log($"Could not undo move: {_e}");
            return false;
        }
        on_activate_board.Invoke(reachable_spaces, OutlineState.HALF_SELECTED);

        return true;
    }

    private void undoMove()
    {
        if (undo_controller.previous_moves.Count == 0)
        {
            throw new ArgumentException("Cannot undo move as there is no moves to undo!");
        }

        // Each popped entry is a stored copy of a space, applied to the live space at the same
        // position.
        List<BoardSpace> changed_spaces = undo_controller.popPreviousMove();

        changed_spaces.ForEach(_s =>
        {
            board[_s.grid_position].undoMove(_s);
        });
        calculateReachableSpaces();
        on_undo.Invoke(changed_spaces);
    }

    private void onSpaceChanged(Vector2Int _pos, BoardSpace.SpaceType _space_type)
    {
        on_space_changed.Invoke(_pos, _space_type);
    }

    private void calculateReachableSpaces()
    {
        reachable_spaces = BoardHelper.getAllSpacesFromStart(start_spaces);
    }

    /// <summary>
    /// A win needs one end space that is both reachable from a start space and traversable.
    /// </summary>
    private bool checkWin()
    {
        foreach (var item in reachable_spaces)
        {
            if (item.Traversable && end_spaces.Contains(item))
            {
                return true;
            }
        }
        return false;
    }

    public bool checkIfSpacesIsAccessable(Vector2Int _space)
    {
        // The Dictionary indexer throws KeyNotFoundException for positions outside the board.
        return reachable_spaces.Contains(board[_space]);
    }

    public void saveProgress()
    {
        GameHandler.instance.saveProgress(board);
    }
}
