/*
 * Extension helpers that wrap card data into a single Card or a Deck, merge two stacks, decide
 * whether one card may be placed on another by the board card's colour, and choose a sprite index
 * for special board spaces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GaldeRex;
public static class CardsHelper
{
   /// <summary>
   /// A list of zero or one cards becomes a Card of its first element, so an empty list throws from
   /// the indexer; two or more cards become a Deck.
   /// </summary>
   public static AbstractDeck createAbstractDeck(this List<CardData> _cards, bool _visible)
   {
      return _cards.Count <= 1 ? new Card(_cards[0], _visible) : new Deck(_cards, _visible);
   }
   
   public static AbstractDeck createAbstractDeck(this CardData _card, bool _visible)
   {
      return new Card(_card, _visible);
   }

   public static AbstractDeck combine(this AbstractDeck _top, AbstractDeck _bottom)
   {
      // The top stack's cards come first, then the bottom's, and the merged result takes the top's
      // visibility.
      return _top.getAllCards().addRange(_bottom.getAllCards()).createAbstractDeck(_top.Visible);
   }

   public static bool canStack(this CardData _selected, CardData _on_board)
   {
      // The board card's colour sets the rule: on a blue 5 only a 4 stacks, on a red 5 only a 6,
      // on a green 5 only a 5, and nothing stacks on purple.
      switch (_on_board.colour)
      {
         case CardColours.BLUE:
            return _selected.value == _on_board.value - 1;
         case CardColours.RED:
            return _selected.value == _on_board.value + 1;
         case CardColours.GREEN:
            return _selected.value == _on_board.value;
         case CardColours.PURPLE:
            return false;
         default:
            throw new System.ArgumentException($"Card colour {_on_board.colour} is not defined in CardsHelper.canStack()!");
      }
   }

   public static int spriteKey(this BoardSpace _space)
   {
      if(_space is SpaceColour)
      {
         return (int)(_space as SpaceColour).change_colour;
      }
      if(_space is SpaceNumber)
      {
         return (_space as SpaceNumber).change_number > 0 ? 0 : 1;
      }
      if(_space is SpaceButtonGate)
      {
         // Gate and trigger keys reduce to their last digit, so key 23 picks sprite 3.
         return (_space as SpaceButtonGate).key % 10;
      }
      if(_space is SpaceButtonTrigger)
      {
         return (_space as SpaceButtonTrigger).key % 10;
      }
      return 0;
   }
}
