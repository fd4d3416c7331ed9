/*
 * Button space that reports its state whenever a deck lands on it or leaves it. The callback from
 * setTriggerCallback receives this position, the gate positions, and GateOpen, which is true while
 * the button is occupied. Without a callback these events do nothing.
 */
using GaldeRex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpaceButtonTrigger : BoardSpace
{
    public List<Vector2Int> gate_pos;
    public int key { get; private set; } = -1;

    private Action<Vector2Int, List<Vector2Int>, bool> on_change_state;

    public override bool Traversable => Empty;
    public override SpaceType Type => SpaceType.BUTTON_TRIGGER;
    public bool GateOpen { get { return !Empty; } }

    public SpaceButtonTrigger(Vector2Int _pos, int _key) : base(_pos)
    {
        key = _key;
    }

    public void setTriggerCallback(Action<Vector2Int, List<Vector2Int>, bool> _change_state)
    {
        on_change_state = _change_state;
    }

    public void setGatePosition(List<Vector2Int> _pos)
    {
        gate_pos = _pos;
    }

    public override void onDeckPlaced(AbstractDeck _deck)
    {
        if (on_change_state == null) return;
        on_change_state(grid_position, gate_pos, GateOpen);
    }

    public override void onDeckPickUp()
    {
        if (on_change_state == null) return;
        on_change_state(grid_position, gate_pos, GateOpen);
    }

    public override BoardSpaceSaveData getSaveData()
    {
        return new(this, key);
    }

    protected override void undoMoveSpecial(BoardSpace _space)
    {
        // Undo replays the event that matches the current occupant, so the linked gates follow the
        // restored state.
        if (occupant.is_some) onDeckPlaced(occupant.value);
        else onDeckPickUp();
    }
}
