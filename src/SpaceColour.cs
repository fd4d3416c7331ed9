/*
 * Colour-changing space: the first change_colours_left decks placed here get their top card
 * recoloured to change_colour with its value kept, after which it reports itself NORMAL and
 * notifies on_space_changed.
 */
using UnityEngine;

[System.Serializable]
public class SpaceColour : BoardSpace
{
    public CardColours change_colour { get; private set; }
    public int change_colours_left = 1;

    public override SpaceType Type 
    { 
        get 
        {
            if (change_colours_left <= 0) return SpaceType.NORMAL;

            return SpaceType.COLOUR_CHANGE; 
        }
    }
    public override bool Traversable => Empty;

    public SpaceColour(Vector2Int _pos, CardColours _target_colour) : base(_pos)
    {
        change_colour = _target_colour;
    }

    public override void onDeckPlaced(AbstractDeck _deck)
    {
        if (change_colours_left < 1) return;

        _deck.setTopcard(new CardData(change_colour, _deck.Top_card.value));
        change_colours_left--;
        // Fired only on the use that reaches zero, e.g. the single default use.
        if (change_colours_left < 1) on_space_changed(grid_position, Type);
    }

    protected override void undoMoveSpecial(BoardSpace _space)
    {
        if (_space.Type != SpaceType.COLOUR_CHANGE) return;
        // The count is copied only from a space still reporting COLOUR_CHANGE, that is, one with
        // uses left.
        if (_space is SpaceColour space_c) change_colours_left = space_c.change_colours_left;
    }
}
