/*
 * Keeps the player's progress record and the files of user-made levels on disk, on top of the
 * GaldeRex save helpers. The SaveData record is loaded lazily the first time Save is read and is
 * then kept in memory. Each mutating method edits that object and, unless told not to, writes the
 * whole record back under save_name. Level-editor methods read and write .lvl files in a subfolder
 * of the relative save location. The workshop and preview-image paths are built as absolute paths
 * under Application.persistentDataPath.
 */
using static GaldeRex.Extensions;
using GaldeRex.Save;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveHandler 
{
    public const string save_name = "LonelyPath.sfd";
    public const string lvl_file_extension = ".lvl";

    public const string lvl_save_folder = "UserCreatedLevels/";

    public const string workshop_folder = "Workshop/";

    public const string publish_folder = "PWorkshop";

    public const string preview_image_folder = "PImage/";
    public const string preview_image_name = "preview.png";


    private GaldeRex.Maybe<SaveData> save_data = new GaldeRex.Maybe<SaveData>();
    /// <summary>
    /// Reading this when nothing is held yet triggers loadData, so callers get a record even before
    /// any save exists; TryLoad is given a fresh SaveData as its fallback.
    /// </summary>
    public SaveData Save                     
    {
        get
        {
            if (!save_data.is_some)
                loadData();

            return save_data.value;
        }

        private set { save_data = value.maybe(); }
    }

    public string getFileLocation()
    {
        return "Save/";
    }

    /// <summary>
    /// Keeps only the best score. An equal or lower score returns early and leaves
    /// last_played_level and the file untouched.
    /// </summary>
    public void saveLevelScore(int _lvl_nb, int _score, bool _save = true)
    {
        if (Save.level_score.ContainsKey(_lvl_nb) && Save.level_score[_lvl_nb] >= _score)
            return;

        Save.level_score[_lvl_nb] = _score;
        Save.last_played_level = _lvl_nb;

        if (_save)
            GaldeRex.Save.SaveHandler.SaveData(Save, save_name, getFileLocation());
    }


    public int getSavedScore(int _lvl_nb)
    {
        return Save.level_score.returnValueOrDefault(_lvl_nb, 0);
    }

    public void saveLevelProgress(Dictionary<Vector2Int, BoardSpace> _board, int _lvl_nb, LevelDesignSaveData _initial_lvl, bool _save = true)
    {
        Save.last_played_level = _lvl_nb;

        // The board is snapshotted into a level using the initial level's region, name, author and
        // score, and replaces any earlier snapshot for that number.
        Save.saved_levels[_lvl_nb] = LevelHelper.convertToLevel(_board, _initial_lvl.region,_initial_lvl.name, _initial_lvl.author, _initial_lvl.level_score);
             
        if (_save)
            GaldeRex.Save.SaveHandler.SaveData(Save, save_name, getFileLocation());
    }

    public void resetLevelProgress(int _lvl_nb, bool _save = true)
    {
        if (!Save.saved_levels.ContainsKey(_lvl_nb)) return;

        Save.saved_levels.Remove(_lvl_nb);
        if(_save)
            GaldeRex.Save.SaveHandler.SaveData(Save, save_name, getFileLocation());
    }


    /// <summary>
    /// Moves on to the next level only when the last one has no in-progress board and scored at
    /// least 3. For example, last level 4 with score 3 and no snapshot gives 5; otherwise it gives
    /// 4. The fallback is clamped, so a negative stored level yields 0.
    /// </summary>
    public int getContinueLevel()
    {
        if (!Save.saved_levels.ContainsKey(Save.last_played_level) &&
            Save.level_score.ContainsKey(Save.last_played_level) && 
            Save.level_score[Save.last_played_level] >= 3)
            return Save.last_played_level + 1;
        else
            return Mathf.Max(Save.last_played_level, 0);
    }

    public int completedLevelsCount()
    {
        // Counts every level with a recorded score, whatever its value, unlike completedLevel,
        // which needs at least 3.
        return Save.level_score.Keys.Count;
    }

    public bool completedLevel(int _lvl_nb)
    {
        return Save.level_score.ContainsKey(_lvl_nb) && Save.level_score[_lvl_nb] >= 3;
    }

    public void loadData()
    {
        Save = GaldeRex.Save.SaveHandler.TryLoad(getFileLocation() + save_name, () => new SaveData());
        return;
    }

    #region Create Level

    public bool hasLevelWithSameFileName(LevelDesignSaveData _lvl)
    {
        return GaldeRex.Save.SaveHandler.DoesFileExists(getFileLocation() + lvl_save_folder + LevelHelper.getFileName(_lvl));
    }

    public bool isValidFileName(string _file_name)
    {
        // IndexOfAny gives -1 when the name has none of the platform's invalid file-name
        // characters.
        return _file_name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }

    public bool saveCreatedLevel(LevelDesignSaveData _lvl, bool _to_dev_folder, bool _overide = false)
    {
        if(_to_dev_folder)
        {
            // Writes name.lvl.bytes into the project's Assets/Levels/UnderConstruction folder
            // instead of the save location.
            return GaldeRex.Save.SaveHandler.SaveDataToSetFolder(_lvl, _lvl.name + ".lvl.bytes", "Assets/Levels/UnderConstruction/", false);
        }
        else if (_overide)
        {
            return GaldeRex.Save.SaveHandler.SaveData(_lvl, LevelHelper.getFileName(_lvl), getFileLocation() + lvl_save_folder);
        }
        else
        {
            string _name = checkFileNameUnique(LevelHelper.getFileName(_lvl));
            
            return GaldeRex.Save.SaveHandler.SaveData(_lvl, _name, getFileLocation() + lvl_save_folder);
        }
    }

    /// <summary>
    /// Strips the extension, then tries the bare name followed by " (0)", " (1)" and so on until no
    /// file matches. If Bridge.lvl exists, the result is Bridge (0).lvl.
    /// </summary>
    public string checkFileNameUnique(string _name)
    {
        string _new_name = _name.Replace(lvl_file_extension, "");

        string _possible_new_name = _new_name;
        int _i = 0;
        while (GaldeRex.Save.SaveHandler.DoesFileExists(getFileLocation() + lvl_save_folder + _possible_new_name + lvl_file_extension))
        {
            _possible_new_name = _new_name + " (" + _i + ")";
            _i++;
        }

        return _possible_new_name + lvl_file_extension;
    }

    public LevelDesignSaveData loadCreatedLevel(string _lvl_name)
    {
        var _result = GaldeRex.Save.SaveHandler.LoadData<LevelDesignSaveData>(getFileLocation() + lvl_save_folder + _lvl_name + lvl_file_extension);
        if(!_result.is_some)
            throw new System.ArgumentException("Failed to load level " + _lvl_name + lvl_file_extension + "! Is the name correct?");

        return _result.value;
    }

    public List<LevelDesignSaveData> loadAllLevelsInUserFolder()
    {
        return GaldeRex.Save.SaveHandler.LoadAllData<LevelDesignSaveData>(getFileLocation() + lvl_save_folder, lvl_file_extension);
    }

    public LevelDesignSaveData loadLevelFromAbsolutePath(string _path)
    {
        // The folder must hold exactly one .lvl file; none or several throws before any load is
        // tried.
        string[] _files = Directory.GetFiles(_path, "*" + lvl_file_extension);
        if (_files.Length < 1)
            throw new System.ArgumentException("Path has no files with extension " + lvl_file_extension + " in them!");
        if(_files.Length > 1)
            throw new System.ArgumentException("Path multiple files with extension " + lvl_file_extension + " in them!");

        var _result = GaldeRex.Save.SaveHandler.LoadDataFromSetFolder<LevelDesignSaveData>(_files[0], "", true);
        if (_result.is_some)
            return _result.value;


        throw new System.ArgumentException("Failed to load level with path: " + _files[0] + "!");
    }

    #endregion


    #region Steam Workshop

    //WORKSHOP

    public bool savePreviewImage(byte[] _bytes)
    {
        // CreateDirectory does nothing if the folder already exists, and the method returns true
        // unless the write throws.
        string _path = Application.persistentDataPath + "/" + getFileLocation() + preview_image_folder;

        Directory.CreateDirectory(_path);
        File.WriteAllBytes(_path + preview_image_name, _bytes);

        return true;
    }

    public bool saveCreatedLevelToWorkshopFolder(LevelDesignSaveData _lvl)
    {
        // The folder-clearing call runs before the write, so the publish folder is reset for this
        // one level.
        GaldeRex.Save.SaveHandler.deleteAllFilesInSaveFolder(getFileLocation() + publish_folder, true);

        return GaldeRex.Save.SaveHandler.SaveData(_lvl, LevelHelper.getFileName(_lvl), getFileLocation() + publish_folder + "/");
    }

    public void createLocalContentFolderIfNotCreated()
    {
        if (Directory.Exists(getLocalContentFolder() + "/")) return;
        Directory.CreateDirectory(getLocalContentFolder() + "/");
    }

    public string getLocalContentFolder()
    {
        // Replace strips the trailing slash, so this path has none;
        // createLocalContentFolderIfNotCreated adds it back.
        return Application.persistentDataPath + "/" + getFileLocation() + lvl_save_folder.Replace("/", "");
    }

    public string getPublishContentFolder()
    {
        return Application.persistentDataPath + "/" + getFileLocation() + publish_folder + "/";
    }
    public string getPublishPreviewPath()
    {
        return Application.persistentDataPath + "/" + getFileLocation() + preview_image_folder + preview_image_name;
    }

    #endregion

    public bool levelUnlocked(int _lvl)
    {
        // Level 1 is always open. Any other level opens once the level two before it has a score
        // above 0, or, past level 14, once the level three before it does. For example, 17 opens
        // from a score on 15 or on 14.
        return (Save.level_score.ContainsKey(_lvl - 3) && Save.level_score[_lvl - 3] > 0 && _lvl > 14) || 
                (Save.level_score.ContainsKey(_lvl - 2) && Save.level_score[_lvl - 2] > 0) || 
                _lvl == 1;
    }
}
