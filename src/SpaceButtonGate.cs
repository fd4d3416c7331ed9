/*
 * Gate space whose openness is computed on each read from check_button at button_pos, inverted
 * when starts_open. A closed gate isn't empty, traversable or pickable, and spaceCheck fails on
 * it. starts_open comes from the key in the constructor, and setCheckButton links the gate to its
 * trigger.
 */
using GaldeRex;
using UnityEngine;

public class SpaceButtonGate : BoardSpace
{
    public bool starts_open;
    public Vector2Int button_pos;
    public int key { get; private set; } = -1;

    public override SpaceType Type => SpaceType.BUTTON_GATE;
    public override bool CanPickUp => base.CanPickUp && Open;
    public override bool Empty => base.Empty && Open;
    public override bool Traversable => Empty;
    /// <summary>
    /// Example: a gate with key 13 starts open and reads closed while the check returns true.
    /// </summary>
    public bool Open { get { return starts_open ? !check_button(button_pos) : check_button(button_pos); } }

    /// <summary>
    /// The default returns false, so before setCheckButton a gate shows its starting state.
    /// </summary>
    public System.Func<Vector2Int, bool> check_button = (_) => false;

    public SpaceButtonGate(Vector2Int _pos, int _key) : base(_pos)
    {
        key = _key;
        interpretKey(key);
    }

    public void setCheckButton(Vector2Int _trigger_pos, System.Func<Vector2Int, bool> _check_button)
    {
        button_pos = _trigger_pos;
        check_button = _check_button;
    }

    public override bool spaceCheck(AbstractDeck _deck)
    {
        return Open;
    }

    public override void onDeckPlaced(AbstractDeck _deck)
    {

    }

    public override BoardSpaceSaveData getSaveData()
    {
        return new(this, key);
    }

    private void interpretKey(int _key)
    {
        // Keys of 10 or more start open; BoardHelper pairs gates with triggers by key % 10.
        starts_open =  _key >= 10;
    }

    protected override void undoMoveSpecial(BoardSpace _space)
    {
        return;
    }

    public override bool canMakeVisible()
    {
        return Open;
    }
}
