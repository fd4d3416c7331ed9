/*
 * Blocking board space: traversable only while empty, never allows pickup, and has no placement or
 * undo side effects.
 */
using GaldeRex;
using UnityEngine;

[System.Serializable]
public class SpaceBlock : BoardSpace
{
    public override SpaceType Type => SpaceType.BLOCKING;
    public override bool Traversable => Empty;
    public override bool CanPickUp => false;

    public SpaceBlock(Vector2Int _pos) : base(_pos)
    {
    }

    public override void onDeckPlaced(AbstractDeck _deck)
    {
    }

    protected override void undoMoveSpecial(BoardSpace _space)
    {
    }
}
