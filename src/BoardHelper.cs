/*
 * Static extension helpers for board geometry and navigation over Vector2Int grid keys and
 * BoardSpace neighbour graphs. Three coordinate systems meet here: grid cells, vine coordinates at
 * double resolution where odd components fall between cells, and world positions at pos_conversion
 * units per cell. The navigation methods walk BoardSpace.neighbours breadth-first. The
 * getAllRequired methods turn a board dictionary into the positions where BackgroundController
 * places decoration, and the gate helper pairs triggers with gates by key.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GaldeRex;
public static class BoardHelper
{
   // Conversion from grid to world, incorporates scale of assets and space between assets.
   public const float pos_conversion = 2.45f;

   public static HashSet<BoardSpace> getAllSpacesFromStart(this HashSet<BoardSpace> _start_spaces)
   {
      HashSet<BoardSpace> retur = new HashSet<BoardSpace>();
      foreach (BoardSpace sp in _start_spaces)
      {
         retur.addRange(sp.getAllNavigatableSpaces(false, false));
      }
      return retur;
   }

   /// <summary>
   /// Breadth-first walk that expands only traversable spaces, so the result is the start, each
   /// traversable space connected to it, and the non-traversable spaces bordering them; with
   /// _add_neighbours the start's neighbours are seeded into the result and the start is expanded
   /// even when it isn't traversable.
   /// </summary>
   public static HashSet<BoardSpace> getAllNavigatableSpaces(this BoardSpace _start, bool _deck = false, bool _add_neighbours = true)
   {
      // Spaces can be navigated through decks, therefore if player is looking for all navigatable spaces with deck in hand then none of this needs to be checked
      // Deck in hand can only be placed on empty non-traversable, therefore all neighbours of traversable tiles are valid as there is a connected way to get to that neighbour.
      if (_deck)
      {
         return _start.neighbours.toHashSet();
      }

      // Search all spaces, end conditions - no more spaces to search 
      List<BoardSpace> to_search = _start.makeListFromItem();
      List<BoardSpace> tried = _start.makeListFromItem();
      HashSet<BoardSpace> retur = _add_neighbours ? _start.neighbours.toHashSet() : _start.makeListFromItem().toHashSet();
      bool add_nbs_this_time = _add_neighbours;
      while (to_search.Count > 0)
      {
         // Each dequeued space joins the result, but only traversable ones, or the start on the
         // first pass, queue their untried neighbours; tried stops a space from being queued
         // twice.
         retur.Add(to_search[0]);
         if(to_search[0].Traversable || add_nbs_this_time)
         {
            IEnumerable<BoardSpace> to_add = to_search[0].neighbours.Where(_t => !tried.Contains(_t));
            to_search.addRange(to_add);
            tried.addRange(to_add);
         }
         // Cleared after the first iteration so only the start gets the non-traversable exemption.
         add_nbs_this_time = false;
         to_search.RemoveAt(0);
      }
      return retur;
   }
   public static HashSet<BoardSpace> getAllNavigatbleSpaces(this BoardSpace _start, AbstractDeck _deck)
   {
      // Narrows the reachable set to spaces where canPlaceDeck accepts this deck; Is_Deck selects
      // the neighbours-only shortcut above.
      return _start.getAllNavigatableSpaces(_deck.Is_Deck).Where(_s => _s.canPlaceDeck(_deck)).toHashSet();
   }

   public static Vector3 gridToWorldPos(this Vector2Int _grid_pos)
   {
      return new Vector3(_grid_pos.x * pos_conversion, _grid_pos.y * pos_conversion, 0f);
   }

   public static Vector3 vineToWorldPos(this Vector2Int _vine_pos)
   {
      // Halving the world position of a vine key gives the point between cells, e.g. (3,0) maps to
      // (3.675, 0, 0), midway between the cells at 2.45 and 4.9.
      return _vine_pos.gridToWorldPos() / 2;
   }

   public static Vector2Int worldToGridPos(this Vector3 _pos)
   {
      // Rounds to the nearest cell, e.g. x 3.7 / 2.45 ≈ 1.51 gives 2.
      return new Vector2Int(Mathf.RoundToInt(_pos.x /pos_conversion), Mathf.RoundToInt(_pos.y / pos_conversion));
   }

   public static Vector2Int gridToVinePos(this Vector2Int _grid_pos)
   {
      return _grid_pos * 2;
   }

   public static List<Vector2Int> getNeighbourPositions(this BoardSpace _space)
   {
      return getNeighbourPositions(_space.grid_position);
   }

   /// <summary>
   /// Order is right, up, left, down; getNeighbours keeps this order.
   /// </summary>
   public static List<Vector2Int> getNeighbourPositions(this Vector2Int _grid_pos)
   {
      List<Vector2Int> retur = new List<Vector2Int>();
      retur.Add(_grid_pos + new Vector2Int(1, 0));
      retur.Add(_grid_pos + new Vector2Int(0, 1));
      retur.Add(_grid_pos + new Vector2Int(-1, 0));
      retur.Add(_grid_pos + new Vector2Int(0, -1));
      return retur;
   }

   public static List<BoardSpace> getNeighbours(this BoardSpace _space, Dictionary<Vector2Int, BoardSpace> _board)
   {
      return _space.getNeighbours(_board, _s => _s);
   }

   public static List<BoardSpace> getNeighbours<T>(this BoardSpace _space, Dictionary<Vector2Int, T> _board, System.Func<T, BoardSpace> _get_space)
   {
      List<Vector2Int> neighbour_indicies = _space.getNeighbourPositions();
      List<BoardSpace> neighbours = new();
      // Skips positions missing from the board or holding null, so edge cells get fewer than four
      // neighbours.
      neighbour_indicies.ForEach(_p => { if (_board.ContainsKey(_p) && _board[_p] != null) neighbours.add(_get_space(_board[_p])); });
      return neighbours;
   }

   /// <summary>
   /// Returns each 4-neighbour of the input positions that isn't itself an input, e.g. a lone (0,0)
   /// gives its four adjacent cells; the list order follows HashSet enumeration and isn't fixed.
   /// </summary>
   public static List<Vector2Int> getContour(this List<Vector2Int> _board_pos)
   {
      HashSet<Vector2Int> contour = new HashSet<Vector2Int>();
      HashSet<Vector2Int> on_board = new HashSet<Vector2Int>();

      foreach(Vector2Int p in _board_pos)
      {
         on_board.Add(p);
         contour.addRange(p.getNeighbourPositions());
      }

      return (from _s in contour where !on_board.Contains(_s) select _s).ToList();
   }

   public static Maybe<Vector2Int> getClosestGridPos<T>(this Dictionary<Vector2Int, T> _board, Vector3 _cam_pos)
   {
      // Only the rounded cell under the position is checked; if it isn't a key, the result is
      // empty rather than the nearest existing cell.
      Vector2Int closest_grid_pos = _cam_pos.worldToGridPos();
      if (!_board.ContainsKey(closest_grid_pos))
      {
         return new Maybe<Vector2Int>();
      }
      return closest_grid_pos.maybe();
   }

   public static Vector2Int getMin<T>(this Dictionary<Vector2Int, T> _board, bool _vine = false)
   {
      return _vine ? _board.getMinVine() : _board.getMinGrid();
   }
   public static Vector2Int getMax<T>(this Dictionary<Vector2Int, T> _board, bool _vine = false)
   {
      return _vine ? _board.getMaxVine() : _board.getMaxGrid();
   }

   /// <summary>
   /// Min and max are taken per axis, so together they form a bounding box whose corners need not
   /// be keys; an empty board makes Enumerable.Min and Max throw InvalidOperationException.
   /// </summary>
   public static Vector2Int getMinGrid<T>(this Dictionary<Vector2Int, T> _board)
   {
      return new Vector2Int(_board.Keys.Min(_v => _v.x), _board.Keys.Min(_v => _v.y));
   }
   public static Vector2Int getMaxGrid<T>(this Dictionary<Vector2Int, T> _board)
   {
      return new Vector2Int(_board.Keys.Max(_v => _v.x), _board.Keys.Max(_v => _v.y));
   }
   /// <summary>
   /// The vine variants double the grid bounds.
   /// </summary>
   public static Vector2Int getMinVine<T>(this Dictionary<Vector2Int, T> _board)
   {
      return new Vector2Int(_board.Keys.Min(_v => _v.x) * 2, _board.Keys.Min(_v => _v.y) * 2);
   }
   public static Vector2Int getMaxVine<T>(this Dictionary<Vector2Int, T> _board)
   {
      return new Vector2Int(_board.Keys.Max(_v => _v.x) * 2, _board.Keys.Max(_v => _v.y) * 2);
   }

   /// <summary>
   /// _grass_pos is a vine-coordinate corner with odd components; its four diagonal points (x±1,
   /// y±1) are even and halve to the four cells sharing that corner, e.g. (3,1) checks (1,1),
   /// (2,1), (1,0) and (2,0); the corner passes when at least _required of them are on the board.
   /// </summary>
   public static bool checkGrassPos<T>(this Vector2Int _grass_pos, Dictionary<Vector2Int, T> _board, int _required = 3)
   {
      int counter = 0;
      for (int i = 0; i < 4; i++)
      {
         Vector2Int checker = new Vector2Int(_grass_pos.x + ((i % 2) * 2 - 1), _grass_pos.y + (i < 2 ? 1 : -1)) / 2;
         counter += _board.ContainsKey(checker) ? 1 : 0;
      }
      return counter >= _required;
   }

   public static List<Vector2Int> getSurroundingGrassPositions(this Vector2Int _tile_pos)
   {
      List<Vector2Int> grass_pos = new();
      for (int i = 0; i < 4; i++)
      {
         // Gives the four corner vine points of a cell, e.g. tile (1,0) yields (1,1), (3,1),
         // (1,-1) and (3,-1).
         grass_pos.add(_tile_pos.gridToVinePos() + new Vector2Int((i % 2) * 2 - 1, (i < 2 ? 1 : -1)));
      }
      return grass_pos;
   }

   public static HashSet<Vector2Int> getAllRequiredVines(this Dictionary<Vector2Int, BoardSpace> _board)
   {
      HashSet<Vector2Int> more_positions = new HashSet<Vector2Int>();

      foreach (KeyValuePair<Vector2Int, BoardSpace> _space in _board)
      {
         // Adding two adjacent grid positions gives the vine coordinate between them; each link is
         // found from both ends and the HashSet keeps one.
         more_positions.addRange(_space.Value.neighbours.Select(_n => _n.grid_position + _space.Key));
      }

      return more_positions;
   }

   public static HashSet<Vector3> getAllRequiredArrows(this Dictionary<Vector2Int, BoardSpace> _board)
   {
      HashSet<Vector3> retur = new HashSet<Vector3>();

      // One arrow goes below each cell in the lowest row and one above each cell in the highest,
      // nudged slightly in world y; a one-row board gets both for every cell.
      int min_y = _board.Keys.Min(_p => _p.y);
      int max_y = _board.Keys.Max(_p => _p.y);
      foreach(KeyValuePair<Vector2Int, BoardSpace> _space in _board)
      {
         if(_space.Key.y == min_y)
         {
            Vector2Int vine_pos = (_space.Key * 2) + new Vector2Int(0, -1);
            retur.Add(vine_pos.vineToWorldPos() + new Vector3(0.0f, -0.2f, 0));
         }
         if (_space.Key.y == max_y)
         {
            Vector2Int vine_pos = (_space.Key * 2) + new Vector2Int(0, 1);
            retur.Add(vine_pos.vineToWorldPos() + new Vector3(0.0f, 0.15f, 0));
         }
      }

      return retur;
   }

   public static HashSet<Vector2Int> getAllRequiredGrassPatches(this Dictionary<Vector2Int, BoardSpace> _board)
   {
      HashSet<Vector2Int> retur = new();
      
      Vector2Int first_outer_lower = _board.getMin(true);
      Vector2Int first_outer_upper = _board.getMax(true);
      // Starting at min+1 and stopping before max in steps of 2 visits only the odd corners
      // between cells inside the bounding box, never its outer border; e.g. grid x from 0 to 2
      // gives vine x 1 and 3.
      for(int x = first_outer_lower.x + 1; x < first_outer_upper.x; x += 2)
      {
         for(int y = first_outer_lower.y + 1; y < first_outer_upper.y; y += 2)
         {
            if(new Vector2Int(x, y).checkGrassPos(_board))
            {
               retur.Add(new Vector2Int(x, y));
            }
         }
      }

      return retur;
   }

   /// <summary>
   /// Any SpaceType not listed here throws, so each new type needs a case.
   /// </summary>
   public static bool canHaveCardOnStart(this BoardSpace.SpaceType _type)
   {
      switch (_type)
      {
         case BoardSpace.SpaceType.BLOCKING:
            return true;
         case BoardSpace.SpaceType.NORMAL:
            return true;
         case BoardSpace.SpaceType.BUTTON_GATE:
            return true;
         case BoardSpace.SpaceType.BUTTON_TRIGGER:
            return true;
         case BoardSpace.SpaceType.COLOUR_CHANGE:
            return false;
         case BoardSpace.SpaceType.NUMBER_CHANGE:
            return false;
         default:
            throw new System.ArgumentException($"Space type: {_type} not set up in BoardHelper.canHaveCardOnStart()!");
      }
   }

   public static List<Vector2Int> getPositionsOfGates(this SpaceButtonTrigger _space, Dictionary<Vector2Int, BoardSpace> _board)
   {
      List<Vector2Int> retur = new List<Vector2Int>();

      foreach(KeyValuePair<Vector2Int, BoardSpace> _pair in _board)
      {
         // A gate matches when the last decimal digit of its key equals the trigger's key;
         // SpaceButtonGate treats keys of 10 or more as starting open, so gate keys 3 and 13 both
         // pair with trigger 3, the second one inverted.
         if (_pair.Value.Type == BoardSpace.SpaceType.BUTTON_GATE && (_pair.Value as SpaceButtonGate).key % 10 == _space.key)
         {
            retur.add(_pair.Key);
         }
      }

      return retur;
   }
}
