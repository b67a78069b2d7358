using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine from a fresh persistentDataPath.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "survival-test-" + Guid.NewGuid().ToString("N"));
        EngineHost.Reset(DataPath);
        ParseObjects.Reset();
    }

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) EngineHost.Frame();
    }

    public void Dispose()
    {
        EngineHost.Reset(DataPath);
    }
}
