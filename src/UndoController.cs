/*
 * Keeps an undo history as snapshots of board spaces taken before they change. For a drag,
 * beforePickUp and beforeDrop capture the source and target spaces, then addMove pushes both as
 * one move and clears the pending pair. A move whose two positions match is discarded.
 * addVisibleMove records a single space whose occupant is about to be revealed. popPreviousMove
 * rebuilds the spaces from the newest snapshot; Stack.Pop throws on an empty history.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
using System.Linq;

public class UndoController
{
    public struct Move
    {
        public List<BoardSpaceSaveData>   changed_spaces;

        public Move(List<BoardSpace> _spaces)
        {
            // Converts the spaces to save data when the move is built, so the snapshot holds their
            // state at that moment.
            changed_spaces = _spaces.Select(_s => _s.getSaveData()).ToList();
        }

        public Move(List<BoardSpaceSaveData> _spaces)
        {
            changed_spaces = _spaces;
        }
    }
    public Stack<Move>      previous_moves { get; private set; } = new Stack<Move>();

    private Maybe<BoardSpaceSaveData>     pick_up_position = new Maybe<BoardSpaceSaveData>();
    private Maybe<BoardSpaceSaveData>     drop_position = new Maybe<BoardSpaceSaveData>();



    public void beforePickUp(BoardSpace _space)
    {
        pick_up_position = _space.getSaveData().maybe();
    }



    public void beforeDrop(BoardSpace _space)
    {
        drop_position = _space.getSaveData().maybe();
    }



    public void reset()
    {
        pick_up_position = new Maybe<BoardSpaceSaveData>();
        drop_position = new Maybe<BoardSpaceSaveData>();
    }



    public void addMove()
    {
        // Both snapshots are needed; a half-recorded move is logged, cleared and dropped.
        if (!pick_up_position.is_some || !drop_position.is_some) 
        {
            Debug.Log($"Cannot add move as pick up position or drop positon have not been set! {pick_up_position.is_some} : {drop_position.is_some}");
            reset();

            return;
        }

        // Matching type_1 and type_2 means the deck went back where it came from, so there is
        // nothing to undo.
        if (pick_up_position.value.position.type_1 == drop_position.value.position.type_1 
                && pick_up_position.value.position.type_2 == drop_position.value.position.type_2)
        {
            reset();
            return;
        }

        // The move lists the pick-up snapshot first and the drop snapshot second.
        previous_moves.Push(new Move(new List<BoardSpaceSaveData>{pick_up_position.value}.add(drop_position.value)));
        reset();
    }



    public void addVisibleMove(BoardSpace _space)
    {
        Move    _move = new Move(new List<BoardSpace>{_space});
        // The snapshot is marked not visible, so undoing it restores the occupant as hidden.
        _move.changed_spaces[0].occupant.visible = false;

        previous_moves.Push(_move);
    }



    public List<BoardSpace>  popPreviousMove()
    {
        return previous_moves.Pop().changed_spaces.Select(_s => _s.createBoardSpace()).ToList();
    }
}
