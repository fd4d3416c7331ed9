/*
 * A board space that shifts the value of the top card of any deck placed on it, a limited number
 * of times. It turns into a normal space once those uses run out.
 */
using UnityEngine;
using GaldeRex.Coroutines;
using GaldeRex;
using FMODUnity;

[System.Serializable]
public class SpaceNumber : BoardSpace
{
    public int change_number { get; private set; }
    public int change_numbers_left = 1;

    public SpaceNumber(Vector2Int _pos, int _change_number) : base(_pos)
    {
        change_number = _change_number;
    }

    public override SpaceType Type =>
        change_numbers_left <= 0 ? SpaceType.NORMAL : SpaceType.NUMBER_CHANGE;
    public override bool Traversable => Empty;

    public override void onDeckPlaced(AbstractDeck _deck)
    {
        if (change_numbers_left < 1) return;
        int new_value = _deck.Top_card.value + change_number;
        // Values wrap modulo 14: 12 plus 3 gives 15, stored as 1; 1 minus 3 gives -2, which adding
        // 14 turns into 12.
        _deck.setTopcard(new CardData(_deck.Top_card.colour, (new_value + 14) % 14));
        --change_numbers_left;
        if (change_numbers_left >= 1) return;
        // Only the use that brings the count to zero reports the change, by then with Type NORMAL.
        on_space_changed.Invoke(grid_position, Type);
    }

    protected override void undoMoveSpecial(BoardSpace _space)
    {
        // Counts are restored only from a snapshot that is still of type NUMBER_CHANGE.
        if (_space.Type != SpaceType.NUMBER_CHANGE || !(_space is SpaceNumber)) return;
        change_numbers_left = (_space as SpaceNumber).change_numbers_left;
    }
}
