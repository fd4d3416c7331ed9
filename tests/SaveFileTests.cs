using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static Board;

/// <summary>The save file written and read through the game's SaveHandler, in a folder of its own.</summary>
public class SaveFileTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "save-test-" + Guid.NewGuid());

    public SaveFileTests() => Application.persistentDataPath = folder;

    public void Dispose()
    {
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    [Fact]
    public void AScoreAndABoardInProgressAreReadBackByANewSaveHandler()
    {
        var design = new LevelDesignSaveData(new List<BoardSpace> { normal(0, 0).with(true, "B3", "R4"), normal(0, 1) }, "Lvl 2", "me", Regions.WETLANDS, 4);
        var first = new SaveHandler();
        first.saveLevelScore(0, 5);
        first.saveLevelScore(0, 3);
        first.saveLevelProgress(design.convertToLevel(), 1, design);

        var second = new SaveHandler();
        Assert.Equal(5, second.getSavedScore(0));
        Assert.True(second.Save.wasPlaying(1));
        LevelDesignSaveData saved = second.Save.saved_levels[1];
        Assert.Equal(("Lvl 2", Regions.WETLANDS, 4), (saved.name, saved.region, saved.level_score));
        Assert.Equal(new[] { card("B3"), card("R4") }, saved.convertToLevel()[new Vector2Int(0, 0)].occupant.value.getAllCards());
        Assert.Equal(1, second.getContinueLevel());
    }

    [Fact]
    public void ContinuingMovesOnAfterAScoreOfThreeAndLevelsUnlockFromTheOnesBefore()
    {
        var save = new SaveHandler();
        Assert.Equal(0, save.getContinueLevel());
        save.saveLevelScore(4, 2);
        Assert.Equal(4, save.getContinueLevel());
        save.saveLevelScore(4, 3);
        Assert.Equal(5, save.getContinueLevel());

        Assert.True(save.levelUnlocked(1));
        Assert.True(save.levelUnlocked(6));
        Assert.False(save.levelUnlocked(7));
        save.saveLevelScore(12, 1);
        Assert.True(save.levelUnlocked(15));
        Assert.False(save.levelUnlocked(16));
    }

    [Fact]
    public void AnUnreadableLevelFileLeavesTheOtherCreatedLevelsToLoad()
    {
        var save = new SaveHandler();
        Assert.True(GaldeRex.Save.SaveHandler.SaveData(new LevelDesignSaveData(new List<BoardSpace> { normal(0, 0) }, "Pond", "me", Regions.MEADOW), "Pond_me.lvl", save.getFileLocation() + SaveHandler.lvl_save_folder));
        File.WriteAllText(Path.Combine(folder, "Save", SaveHandler.lvl_save_folder, "Broken.lvl"), "not a level");

        Assert.Equal(new[] { "Pond" }, save.loadAllLevelsInUserFolder().ConvertAll(_l => _l.name));
    }
}
