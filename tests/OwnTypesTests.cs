/*
 * Checks that the game's own types keep their values: a slot save reloads position and rotation,
 * PlayerPrefs settings outlive an engine restart, localization returns unknown keys as given, and
 * the CSV reader keeps quoted commas and doubled quotes.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class OwnTypesTests : GameTest
{
    [Fact]
    public void PositionsSurviveASaveThroughSaveController()
    {
        var data = new SaveLoad
        {
            playerPosition = new Vector3(1.5f, 2f, -3f),
            playerRotation = Quaternion.Euler(0f, 90f, 0f),
        };
        SaveController.Save(3, data);
        // The save writes on a background thread, so this polls up to 200 times at 20 ms, about 4
        // s, until the slot's file exists.
        for (int i = 0; i < 200 && !File.Exists(SaveController.GetPathData(3)); i++) Thread.Sleep(20);

        Assert.True(SaveController.LoadFromDisk(3, out SaveLoad loaded));
        Vector3 position = loaded.playerPosition;
        Quaternion rotation = loaded.playerRotation;
        Assert.Equal(new Vector3(1.5f, 2f, -3f), position);
        // Only the yaw is compared, to 3 decimal places, as Euler angles read back can differ
        // slightly.
        Assert.Equal(90f, rotation.eulerAngles.y, 3);
    }

    [Fact]
    public void SettingsSurviveARestart()
    {
        MyGameManager.cameraDistance = 250;
        MyGameManager.fog = false;
        PlayerPrefs.Save();

        // The restart reuses the same data path, so both values must come back from the saved
        // prefs.
        EngineHost.Reset(DataPath);
        Assert.Equal(250, MyGameManager.cameraDistance);
        Assert.False(MyGameManager.fog);
    }

    [Fact]
    public void LocalizationGivesTextOrTheMissingKey()
    {
        Localization.instance.SetLanguage("CH", false);
        Assert.Equal("#NoSuchKeyAnywhere", Localization.GetText("#NoSuchKeyAnywhere"));
        Assert.NotEqual("#GameSaved", Localization.GetText("#GameSaved"));
    }

    [Fact]
    public void CsvGridKeepsQuotedCommasAndQuotes()
    {
        string[,] grid = CSVReader.SplitCsvGrid("KEY,CH\n#A,\"one, two\"\n#B,\"say \"\"hi\"\"\"\n");
        // The grid is indexed as column, then row: row 2's first column is its key.
        Assert.Equal("one, two", grid[1, 1]);
        Assert.Equal("say \"hi\"", grid[1, 2]);
        Assert.Equal("#B", grid[0, 2]);
    }
}
