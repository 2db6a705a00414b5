/*
 * Checks SaveLoadManager: data saved under a name loads back equal, and a name never saved loads
 * as null rather than throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
    [Fact]
    public void SavedDataLoadsBackFromItsFile()
    {
        Engine.Reset();
        SaveLoadManager manager = new GameObject("SaveLoadManager").AddComponent<SaveLoadManager>();
        // A GUID in the name keeps runs from reading each other's files.
        string name = "Test" + Guid.NewGuid();

        manager.Save(new Dictionary<string, int> { { "Level 1-1", 2 } }, name);

        Assert.Equal(2, manager.Load<Dictionary<string, int>>(name)["Level 1-1"]);
    }

    [Fact]
    public void ANameNeverSavedLoadsAsNull()
    {
        Engine.Reset();
        SaveLoadManager manager = new GameObject("SaveLoadManager").AddComponent<SaveLoadManager>();

        Assert.Null(manager.Load<GameSaveData>("Test" + Guid.NewGuid()));
    }
}
