/*
 * A serializable snapshot of a designed level. It stores the name, the region and the save data of
 * every board space, plus an author and a score that may be missing from serialized data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public struct LevelDesignSaveData
{
    public string name;
    public Regions region;
    public List<BoardSpaceSaveData> board;

    [System.Runtime.Serialization.OptionalField]
    public string author;

    [System.Runtime.Serialization.OptionalField]
    public int level_score;

    public LevelDesignSaveData(List<BoardSpace> _board, string _name, string _author, Regions _region, int _score = 0)
    {
        board = _board.Select((BoardSpace _s) => { return _s.getSaveData(); }).ToList();
        name = _name;
        region = _region;
        author = _author;
        level_score = _score;
    }

    public void setLevelScore(int _score)
    {
        level_score = _score;
    }
    /// <summary>
    /// A level counts as verified only once a positive score is stored, so the default of zero
    /// means unverified.
    /// </summary>
    public bool isLevelVerified() => level_score > 0;
}
