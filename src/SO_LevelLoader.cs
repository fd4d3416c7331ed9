/*
 * Holds the level files as text assets and deserializes one into level data, either by index or by
 * asset.
 */
using System.Collections.Generic;
using GaldeRex;
using GaldeRex.Save;
using UnityEngine;

//Loads the level files as a Scriptable Object
[CreateAssetMenu(menuName = "SO/LevelLoader")]
public class SO_LevelLoader : ScriptableObject
{
    //Level Location
    [Header("Level Location")]
    [SerializeField] private List<TextAsset> demo_levels;
    
    //PublicProperties
    private List<TextAsset> levels { get { return demo_levels; } }
    public int Count {get {return levels.Count;}}

    //Functions
    public LevelDesignSaveData loadLevel(int _lvl)
    {
        // _lvl is a zero-based index into the list.
        return GaldeRex.Save.SaveHandler.Deserialize<LevelDesignSaveData>(levels[_lvl].bytes);
    }
    public LevelDesignSaveData loadLevel(TextAsset _lvl)
    {
        return GaldeRex.Save.SaveHandler.Deserialize<LevelDesignSaveData>(_lvl.bytes);
    }

    /// <summary>
    /// Renames every level asset and its data to Lvl followed by its one-based position, so index 0
    /// becomes Lvl 1, and saves each renamed level through the save handler.
    /// </summary>
    public void renameAllLevelToNumber()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            string name = string.Format("Lvl {0}", i + 1);
            levels[i].name = name;
            LevelDesignSaveData data = loadLevel(i);
            data.name = name;
            GameHandler.instance.save_handler.saveCreatedLevel(data, true, false);
        }
    }
}
