/*
 * Finds the shortest route over a set of allowed spaces from any of several start spaces to any
 * end space, by running a breadth-first search from each usable start and keeping the shortest
 * result.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GaldeRex;
public static class PathHelper
{
   public static RecursivePath getShortestPath(this HashSet<BoardSpace> _path_win, HashSet<BoardSpace> _start_pos, HashSet<BoardSpace> _end_tiles)
   {
      List<RecursivePath> paths_from_start = new List<RecursivePath>();
      foreach (BoardSpace start in _start_pos)
      {
         if (start.Traversable && _path_win.Contains(start))
         {
            Maybe<RecursivePath> path = start.getShortestPath(_path_win, _end_tiles);
            if (path.is_some)
            {
               paths_from_start.add(path.value);     //Fine as if there are no paths on the stack it is a bug
            }
         }
      }

      if (paths_from_start.Count == 0)
      {
         throw new System.ArgumentException("Could not find any path! In getShortestPath()!");
      }

      // Seeded with -1 so the first path is taken; a later path replaces it only when strictly
      // shorter, so ties keep the earlier one in the start set's enumeration order.
      return paths_from_start.Aggregate((-1, paths_from_start[0]), (_a, _b) => (_a.Item1 == -1 || _b.path_length < _a.Item1) ? (_b.path_length, _b) : _a, _a => _a.Item2);
   }

   // Only needs to get one path rather than all of them
   private static Maybe<RecursivePath> getShortestPath(this BoardSpace _start, HashSet<BoardSpace> _path_win, HashSet<BoardSpace> _end_tiles)
   {
      // Spaces are marked checked when queued, so each is queued at most once; the start itself is
      // never tested as an end, so a found path has at least one step.
      HashSet<BoardSpace> checked_tiles = new HashSet<BoardSpace>();
      checked_tiles.Add(_start);
      List<RecursivePath> paths = new RecursivePath(_start).makeListFromItem();
      while (paths.Count > 0)
      {
         RecursivePath to_search = paths[0];
         paths.RemoveAt(0);
         foreach (BoardSpace space in to_search.space.neighbours)
         {
            if (space.Traversable && _path_win.Contains(space) && !checked_tiles.Contains(space))
            {
               if (_end_tiles.Contains(space))
               {
                  // Breadth-first order means the first end space reached is the fewest steps from
                  // the start.
                  return new RecursivePath(space, to_search.maybe()).maybe();
               }
               paths.Add(new RecursivePath(space, to_search.maybe()));
               checked_tiles.Add(space);
            }
         }
      }
      return new Maybe<RecursivePath>();
   }
}
