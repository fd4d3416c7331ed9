/*
 * Converts between saved level designs and a board dictionary keyed by grid position, and derives
 * a board's score, a text description, a file name and region display names from them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GaldeRex;
using System;
public static class LevelHelper
{
    public const int highest_number = 13;
    /// <summary>
    /// Counts the spaces holding an occupant that is not visible; spaces marked Empty or without an
    /// occupant are skipped, so a board with three hidden and two visible occupants scores 3.
    /// </summary>
    public static int calculateScore(this Dictionary<Vector2Int, BoardSpace> _board)
    {
        int count = 0;
        foreach (KeyValuePair<Vector2Int, BoardSpace> space in _board)
        {
            if (space.Value.Empty || !space.Value.occupant.is_some || space.Value.occupant.value.Visible)
            {
                continue;
            }
            count++;
        }
        return count;

    }

    public static Dictionary<Vector2Int, BoardSpace> convertToLevel(this LevelDesignSaveData _lvl)
    {
        Dictionary<Vector2Int, BoardSpace> board = new Dictionary<Vector2Int, BoardSpace>();
        // Each saved space is keyed by its own grid position, so two saved spaces at one position
        // leave only the later one.
        _lvl.board.ForEach(_sp => { BoardSpace space = _sp.createBoardSpace(); board[space.grid_position] = space; });
        return board;
    }

    public static LevelDesignSaveData convertToLevel(this Dictionary<Vector2Int, BoardSpace> _space, Regions _region, string _name, string _author = "", int _score = 0)
    {
        return new LevelDesignSaveData(_space.Values.ToList(), _name, _author, _region, _score);
    }

    public static string getLevelDescription(this LevelDesignSaveData _lvl)
    {
        Dictionary<Vector2Int, BoardSpace> board = _lvl.convertToLevel();
        // Bounds are inclusive, so a board spanning (0,0) to (4,2) is described as 5 by 3.
        Vector2Int dimensions = board.getMax() - board.getMin() + new Vector2Int(1, 1);
        return $"{dimensions.x} by {dimensions.y} level created by {_lvl.author} set in the {_lvl.region.toString()} region.";
    }

    public static string getFileName(this LevelDesignSaveData _lvl)
    {
        // Builds name_author.lvl, putting Unknown in place of an empty author or one the save
        // handler rejects as a file name.
        return _lvl.name + "_" + ((_lvl.author == "" || !GameHandler.instance.save_handler.isValidFileName(_lvl.author)) ? "Unknown" : _lvl.author) + ".lvl";
    }

    public static string toString(this Regions _region)
    {
        switch (_region)
        {
            case Regions.HARVEST:
                return "Harvest";
            case Regions.MEADOW:
                return "Meadow";
            case Regions.DUSK:
                return "Dusk";
            case Regions.UNDERGROWTH:
                return "Undergrowth";
            case Regions.WETLANDS:
                return "Wetlands";
            default:
                throw new Exception("Name of region has not been set up in LevelHelper.toString()!");
        }
    }
}
