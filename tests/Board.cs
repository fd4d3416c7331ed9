using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds boards for the rule tests: spaces with their stacks, saved and loaded as a level design.</summary>
static class Board
{
    public static BoardSpace normal(int _x, int _y) => new SpaceNormal(new Vector2Int(_x, _y));

    /// <summary>Puts a stack on the space; cards are given top first, such as "B4", "R5".</summary>
    public static BoardSpace with(this BoardSpace _space, bool _visible, params string[] _cards)
    {
        _space.overrideDeck(_cards.Select(card).ToList().createAbstractDeck(_visible));
        return _space;
    }

    public static CardData card(string _card) => new CardData((CardColours)"BRGP".IndexOf(_card[0]), int.Parse(_card.Substring(1)));

    /// <summary>A LevelController on its own object, set up with the spaces as a saved level design loads them.</summary>
    public static LevelController level(params BoardSpace[] _spaces)
    {
        Engine.reset();
        LevelController controller = new GameObject("level").AddComponent<LevelController>();
        controller.setUpBoard(new LevelDesignSaveData(_spaces.ToList(), "test", "", Regions.MEADOW).convertToLevel());
        return controller;
    }

    public static List<string> cards(this LevelController _level, int _x, int _y)
        => _level.board[new Vector2Int(_x, _y)].occupant.is_some ? _level.board[new Vector2Int(_x, _y)].occupant.value.getAllCards().Select(_c => "BRGP"[(int)_c.colour] + _c.value.ToString()).ToList() : new List<string>();

    public static bool visible(this LevelController _level, int _x, int _y) => _level.board[new Vector2Int(_x, _y)].occupant.value.Visible;

    public static bool move(this LevelController _level, int _x, int _y, bool _card, int _to_x, int _to_y)
    {
        Assert.True(_level.tryPickUpDeck(new Vector2Int(_x, _y), _card));
        if (_level.tryPlaceDeck(new Vector2Int(_to_x, _to_y))) return true;
        Assert.True(_level.tryPlaceDeck(new Vector2Int(_x, _y), true));
        return false;
    }
}
