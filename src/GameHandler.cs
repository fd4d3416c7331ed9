/*
 * A single persistent component that holds the session's level state. It records which level data
 * will be loaded, where it came from (campaign, user or editor), its campaign index and region,
 * and the last few scene names. Callers choose a level through one of the setLevelToLoad variants,
 * and the game scene later reads it through getLevel. Saving progress and scores through
 * SaveHandler happens only for campaign levels with an index of zero or more. Region scores and
 * completion counts come from the save's level_score map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GaldeRex;
using System;

public class GameHandler : MonoBehaviour
{
    public static GameHandler instance { get; private set; }

    public SaveHandler                  save_handler { get; private set; } = new SaveHandler();
    public SettingsHandler              settings_handler { get; private set; } = new SettingsHandler();
    public Maybe<LevelDesignSaveData>   level_to_load { get; private set; } = new Maybe<LevelDesignSaveData>();
    public LevelOrigin                  level_origin { get; private set; } = LevelOrigin.UNKNOWN;

    public System.Random random { get; private set; } = Extensions.freshRandom();

    /// <summary>
    /// -1 means no campaign level is selected; user, editor and reset paths set it back to -1,
    /// which blocks every save path.
    /// </summary>
    public int       current_level { get; private set; } = -1;
    public Regions   region { get; private set; }
    /// <summary>
    /// Records the last scene left that was not "GameScene", so it still names a menu after a game
    /// scene reloads.
    /// </summary>
    public string    previous_none_game_scene { get; private set; } = "NONE";
    public string    previous_scene { get; private set; } = "NONE";
    public string    current_scene { get; private set; } = "NONE";
    public bool      level_from_editor { get { return (level_origin == LevelOrigin.EDITOR); } }
    public bool      was_from_save { get; private set; } = false;
    public bool      finished_game { get { return save_handler.completedLevel(99); } }
    /// <summary>
    /// Example: current_level 4 with 6 levels gives 5 &lt; 6, true; from -1 it is true whenever any
    /// level exists.
    /// </summary>
    public bool      has_next_level { get { return (current_level + 1) < levels.Count; } }

    [Header("Scriptable Objects")]
    [SerializeField]
    private SO_LevelLoader levels;



    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }



    private void Start()
    {
        settings_handler.onStart();
        // The handler reads current_scene, so it is seeded here with the scene that was already
        // active.
        SceneManager.activeSceneChanged += onSceneChange;
        current_scene = SceneManager.GetActiveScene().name;
    }



    private void onSceneChange(Scene _current, Scene _next)
    {
        // The stored current_scene is shifted into previous_scene before it is overwritten; the
        // _current argument is not used.
        previous_scene = current_scene;
        if (previous_scene != "GameScene") previous_none_game_scene = previous_scene;
        current_scene = _next.name;
    }



    public LevelDesignSaveData getLevel()
    {
        if (!level_to_load.is_some) throw new ArgumentException("No level to load set!");
        return level_to_load.value;
    }



    public void setLevelToLoad()
    {
        // If there is no last played level load the first the, else load the one they were last playing!
        if (save_handler.Save.last_played_level != -1) setLevelToLoad(save_handler.getContinueLevel());
        else setLevelToLoad(0); 
    }



    public void setNextLevel()
    {
        // User and editor levels leave current_level at -1, so this throws outside the campaign.
        if (current_level < 0) throw new ArgumentException($"Current level '{current_level}' is less than 0! Cannot move to next level if not already in level!");
        setLevelToLoad(current_level + 1);
    }



    public void setLevelToLoad(int _lvl)
    {
        current_level = _lvl;

        // A level with a saved board resumes from that snapshot; otherwise the original design is
        // loaded from the level loader.
        was_from_save = save_handler.Save.wasPlaying(_lvl);
        level_to_load = (was_from_save ? save_handler.Save.saved_levels[_lvl] : levels.loadLevel(_lvl)).maybe();
        // getLevel throws if nothing is set, so level_to_load must be assigned before region is
        // read.
        region = getLevel().region;
        level_origin = LevelOrigin.GAME;
    }



    public void setUserLevelToLoad(LevelDesignSaveData _lvl)
    {
        current_level = -1;
        level_to_load = _lvl.maybe();
        region = getLevel().region;
        level_origin = LevelOrigin.USER;
        was_from_save = false;
    }



    public void setLevelEditorLevelToLoad(LevelDesignSaveData _lvl)
    {
        current_level = -1;
        level_to_load = _lvl.maybe();
        region = getLevel().region;
        level_origin = LevelOrigin.EDITOR;
        was_from_save = false;
    }



    public void resetLevelToLoad()
    {
        level_to_load = new Maybe<LevelDesignSaveData>();
        current_level = -1;
        level_origin = LevelOrigin.UNKNOWN;
        region = Regions.MEADOW;
        was_from_save = false;
    }



    /// <summary>
    /// Only editor levels take a score. The updated level is passed back through
    /// setLevelEditorLevelToLoad so its origin and region stay in step.
    /// </summary>
    public void setLevelScore(int _author_score)
    {
        if (!level_from_editor) return;

        LevelDesignSaveData    level = getLevel();
        level.setLevelScore(_author_score);
        setLevelEditorLevelToLoad(level);
    }



    public void resetLevel()
    {
        if (level_origin != LevelOrigin.GAME) return;
        // Progress is reset before reloading, so setLevelToLoad checks wasPlaying against the save
        // after the reset.
        resetProgress();

        setLevelToLoad(current_level);
    }



    public bool shouldSaveProgress()
    {
        return (level_origin == LevelOrigin.GAME && current_level >= 0);
    }



    public void saveProgress(Dictionary<Vector2Int, BoardSpace> _board, bool _save = true)
    {
        if (!shouldSaveProgress()) return;
        save_handler.saveLevelProgress(_board, current_level, getLevel(), _save);
    }



    public void resetProgress()
    {
        if (!shouldSaveProgress()) return;
        save_handler.resetLevelProgress(current_level, true);
    }



    public void levelComplete(int _score)
    {
        if (!shouldSaveProgress()) return;

        // Clears the in-progress board before recording the final score for this index.
        resetProgress();
        save_handler.saveLevelScore(current_level, _score, true);
    }



    public void loadScene(string _scene_name)
    {
        SceneManager.LoadScene(_scene_name, LoadSceneMode.Single);
    }



    public bool isLevelUnlocked(int _lvl)
    {
        // Indices above levels.Count are rejected without asking the save; all others defer to
        // save_handler.levelUnlocked.
        if (_lvl > levels.Count) return false;
        return save_handler.levelUnlocked(_lvl);
    }



    public bool checkMaxScoreAchievement()
    {
        return getRegionScore(Regions.DUSK) >= GameHelper.getMaxScore(Regions.DUSK)
                && getRegionScore(Regions.HARVEST) >= GameHelper.getMaxScore(Regions.HARVEST)
                && getRegionScore(Regions.UNDERGROWTH) >= GameHelper.getMaxScore(Regions.UNDERGROWTH)
                && getRegionScore(Regions.WETLANDS) >= GameHelper.getMaxScore(Regions.WETLANDS)
                && getRegionScore(Regions.MEADOW) >= GameHelper.getMaxScore(Regions.MEADOW);
    }


    
    public int getRegionScore(Regions _region)
    {
        return GameHelper.getRegionScore(_region, save_handler.Save.level_score);
    }



    public bool getRegionCompletion(Regions _region)
    {
        (int, int) first_and_last = GameHelper.getFirstAndLastLevelOfRegion(_region);
        // Both ends are inclusive. A level with no score, or with a score below 3, makes the
        // region incomplete; e.g. scores 3, 3, 2 stop at the third level.
        for (int i = first_and_last.Item1; i <= first_and_last.Item2; i++)
        {
            if (!save_handler.Save.level_score.ContainsKey(i) 
                    || save_handler.Save.level_score[i] < 3) return false;
        }

        return true;
    }



    public int getRegionCompletionProgress(Regions _region)
    {
        (int, int) first_and_last = GameHelper.getFirstAndLastLevelOfRegion(_region);
        int        count = 0;

        for (int i = first_and_last.Item1; i <= first_and_last.Item2; i++)
        {
            // Counts the same condition as getRegionCompletion, so a complete region returns its
            // full level count.
            if (save_handler.Save.level_score.ContainsKey(i) 
                    && save_handler.Save.level_score[i] >= 3) count += 1;
        }

        return count;
    }
    
    public int getLevelScore(int _lvl)
    {
        // _lvl is treated here as one-based: getLevelScore(1) reads loader index 0, unlike
        // setLevelToLoad, which takes the index directly.
        return levels.loadLevel(_lvl - 1).level_score;
    }



    public void debugLevel(TextAsset _lvl, bool _from_editor)
    {
        // Editor loads are marked EDITOR and can receive a verified score; other loads are marked
        // USER and save nothing.
        if (_from_editor) setLevelEditorLevelToLoad(levels.loadLevel(_lvl));
        else setUserLevelToLoad(levels.loadLevel(_lvl));
    }
}
