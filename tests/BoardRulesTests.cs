/*
 * These tests play the board rules directly on LevelController. Every test builds its board with
 * Board.level, which resets the engine before loading the spaces through a level design save, so
 * no board or undo history carries over between tests. Board.move lifts at the source and then
 * tries the drop. If the drop is refused, it puts the deck back at the source, so the test reads
 * the refusal from the returned false. Board.cards lists a stack top first as colour letter plus
 * value, and gives an empty list for an empty space.
 */
using UnityEngine;
using Xunit;
using static Board;

/// <summary>The board rules, played through LevelController on boards loaded from a level design.</summary>
public class BoardRulesTests
{
    [Fact]
    public void TheStartRowIsShownAndAHiddenStackNextToThePathIsRevealedAndUndone()
    {
        // Rows run y 0 to 2. Every stack here is built face down, so any stack the test finds face
        // up was turned by the level itself.
        LevelController level = Board.level(normal(0, 0).with(false, "B4"), normal(1, 0), normal(1, 1).with(false, "R5"),
                                            normal(0, 1).with(false, "G2"), normal(0, 2), normal(1, 2));

        // The start-row stack at (0,0) is shown even though it was built hidden; (1,1), off the
        // start row, stays hidden.
        Assert.True(level.visible(0, 0));
        Assert.False(level.visible(1, 1));
        // (1,1) borders the empty start-row space (1,0) and is accessible. (0,1) touches only the
        // occupied (0,0), the hidden (1,1) and the empty (0,2), and is refused.
        Assert.True(level.checkIfSpacesIsAccessable(new Vector2Int(1, 1)));
        Assert.False(level.checkIfSpacesIsAccessable(new Vector2Int(0, 1)));

        // Turning a stack face up is recorded as a move, so a single undo hides it again.
        Assert.True(level.tryMakeVisible(new Vector2Int(1, 1)));
        Assert.True(level.visible(1, 1));
        Assert.True(level.tryUndoMove());
        Assert.False(level.visible(1, 1));
    }

    [Fact]
    public void LiftingTakesTheTopCardOrTheWholeStackAndStackingFollowsTheColourBelow()
    {
        // (0,0) holds B5 over R9, so a top-card lift takes B5 and leaves R9 behind.
        LevelController level = Board.level(normal(0, 0).with(true, "B5", "R9"), normal(1, 0).with(true, "B6"), normal(2, 0).with(true, "R4"),
                                            normal(3, 0).with(true, "G5"), normal(0, 1), normal(1, 1).with(true, "P6"), normal(2, 1), normal(3, 1), normal(0, 2));

        Assert.True(level.move(0, 0, true, 1, 0));
        Assert.Equal(new[] { "R9" }, level.cards(0, 0));
        Assert.Equal(new[] { "B5", "B6" }, level.cards(1, 0));
        // The stack B5 and B6 as a whole is refused back onto R9 and onto P6, accepted onto R4,
        // and (1,0) is left empty.
        Assert.False(level.move(1, 0, false, 0, 0));
        Assert.False(level.move(1, 0, false, 1, 1));
        Assert.True(level.move(1, 0, false, 2, 0));
        Assert.Equal(new[] { "B5", "B6", "R4" }, level.cards(2, 0));
        Assert.Empty(level.cards(1, 0));
        // R9 is refused at (3,0) and Board.move's put-back leaves it at (0,0).
        Assert.False(level.move(0, 0, true, 3, 0));
        Assert.Equal(new[] { "R9" }, level.cards(0, 0));
    }

    [Fact]
    public void ACardOnlyGoesWhereItCanReachFromItsTile()
    {
        // (1,0) holds R8 between B3 at (0,0) and the empty (2,0).
        LevelController level = Board.level(normal(0, 0).with(true, "B3"), normal(1, 0).with(true, "R8"), normal(2, 0),
                                            normal(0, 1).with(false, "G1"), normal(1, 1).with(false, "G2"), normal(2, 1), normal(0, 2), normal(1, 2), normal(2, 2));

        // B3 cannot get past R8 to (2,0). Once R8 has moved there, B3 can take the freed (1,0).
        Assert.False(level.move(0, 0, true, 2, 0));
        Assert.Equal(new[] { "B3" }, level.cards(0, 0));
        Assert.True(level.move(1, 0, true, 2, 0));
        Assert.True(level.move(0, 0, true, 1, 0));
    }

    [Fact]
    public void ColourAndNumberTilesChangeTheTopCardOnce()
    {
        // A green colour tile sits at (1,0) and a number tile with -1 sits at (0,1); (0,0) holds
        // B3 over B4.
        LevelController level = Board.level(normal(0, 0).with(true, "B3", "B4"), new SpaceColour(new Vector2Int(1, 0), CardColours.GREEN),
                                            new SpaceNumber(new Vector2Int(0, 1), -1), normal(1, 1), normal(0, 2));

        // B3 lands on the colour tile and becomes G3, and the tile is NORMAL afterwards, so
        // returning the card and dropping it again leaves it G3.
        Assert.True(level.move(0, 0, true, 1, 0));
        Assert.Equal(new[] { "G3" }, level.cards(1, 0));
        Assert.Equal(BoardSpace.SpaceType.NORMAL, level.board[new Vector2Int(1, 0)].Type);
        Assert.True(level.move(1, 0, true, 0, 0));
        Assert.True(level.move(0, 0, true, 1, 0));
        Assert.Equal(new[] { "G3" }, level.cards(1, 0));

        // After the round trip, B4 is on top at (0,0). The -1 tile turns it into B3, and a second
        // drop after a round trip keeps B3.
        Assert.True(level.move(0, 0, true, 0, 1));
        Assert.Equal(new[] { "B3" }, level.cards(0, 1));
        Assert.True(level.move(0, 1, true, 0, 0));
        Assert.True(level.move(0, 0, true, 0, 1));
        Assert.Equal(new[] { "B3" }, level.cards(0, 1));
    }

    [Fact]
    public void AButtonHoldsItsGateOpenWhileACardLiesOnIt()
    {
        // Button key 1 at (1,0), gate key 1 at (1,1), gate key 11 at (0,1).
        LevelController level = Board.level(normal(0, 0).with(true, "B3"), new SpaceButtonTrigger(new Vector2Int(1, 0), 1),
                                            new SpaceButtonGate(new Vector2Int(1, 1), 1), new SpaceButtonGate(new Vector2Int(0, 1), 11), normal(1, 2));
        // The two gates start in opposite states and swap while a card lies on the button.
        SpaceButtonGate gate = (SpaceButtonGate)level.board[new Vector2Int(1, 1)], open_gate = (SpaceButtonGate)level.board[new Vector2Int(0, 1)];
        Assert.False(gate.Open);
        Assert.True(open_gate.Open);

        Assert.True(level.move(0, 0, true, 1, 0));
        Assert.True(gate.Open);
        Assert.False(open_gate.Open);

        // Lifting the card off the button, without dropping it anywhere, is enough to shut the
        // gate keyed 1 again.
        Assert.True(level.tryPickUpDeck(new Vector2Int(1, 0), true));
        Assert.False(gate.Open);
    }

    [Fact]
    public void OpeningAPathToTheTopRowWinsAndUndoPutsTheMoveBack()
    {
        // A two-column, three-row board. Moving B5 away from (0,1) leaves column 0 empty from
        // (0,0) to (0,2), which is a path to the top row.
        LevelController level = Board.level(normal(0, 0), normal(0, 1).with(true, "B5"), normal(0, 2), normal(1, 0).with(true, "R9"), normal(1, 1), normal(1, 2).with(true, "G1"));
        // No move has been made yet, so there is nothing to undo.
        Assert.False(level.canUndoMove());

        Assert.True(level.move(0, 1, true, 1, 1));
        Assert.True(level.has_won);
        Assert.True(level.canUndoMove());

        // The single recorded move is undone, B5 is back at (0,1), and the undo history is empty
        // again.
        Assert.True(level.tryUndoMove());
        Assert.Equal(new[] { "B5" }, level.cards(0, 1));
        Assert.Empty(level.cards(1, 1));
        Assert.False(level.canUndoMove());

        // A refused drop keeps the deck in hand and its move can still be undone.
        Assert.True(level.tryPickUpDeck(new Vector2Int(0, 1), true));
        // (5,5) is not on the board, so the drop is refused and the deck stays in hand for the
        // next drop.
        Assert.False(level.tryPlaceDeck(new Vector2Int(5, 5)));
        Assert.True(level.tryPlaceDeck(new Vector2Int(1, 1)));
        Assert.True(level.tryUndoMove());
        Assert.Equal(new[] { "B5" }, level.cards(0, 1));
    }
}
