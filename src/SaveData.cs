/*
 * Serializable save state: in-progress boards and scores, both keyed by level index, plus the last
 * played index, where -1 means none.
 */
using UnityEngine;
using GaldeRex;
using System;

[System.Serializable]
public class SaveData
{
    public SerializableDictionary<int, LevelDesignSaveData>   saved_levels;
    public SerializableDictionary<int, int>                   level_score;
    public int                                          last_played_level = -1;

    public SaveData()
    {
        saved_levels = new SerializableDictionary<int, LevelDesignSaveData>();
        level_score = new SerializableDictionary<int, int>();
        last_played_level = -1;
    }

    /// <summary>
    /// True only when a board snapshot is stored; a score alone does not count.
    /// </summary>
    public bool wasPlaying(int _lvl)
    {
        return saved_levels.ContainsKey(_lvl);
    }
}
