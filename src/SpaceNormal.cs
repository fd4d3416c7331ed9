/*
 * Plain board space: traversable only while empty, with no side effects when a deck lands or a
 * move is undone.
 */
using System;
using UnityEngine;

[Serializable]
public class SpaceNormal : BoardSpace
{
    public override SpaceType Type => SpaceType.NORMAL;
    public override bool Traversable => Empty;

    public SpaceNormal(Vector2Int _pos) : base(_pos)
    {
    }

    public override void onDeckPlaced(AbstractDeck _deck)
    {
    }

    protected override void undoMoveSpecial(BoardSpace _space)
    {
    }
}
