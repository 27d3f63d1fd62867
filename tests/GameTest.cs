// Each test gets a fresh engine world with the host's scenes and data, a fixed seed and its own prefs file.
using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own prefs file under a
    /// fresh GUID, and Dispose removes it.
    /// </summary>
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "zombiegame-test-" + Guid.NewGuid().ToString("N") + ".json");

    /// <summary>
    /// Booting twice in one test reuses the same prefs file, so what the first run saved is what
    /// the second run reads.
    /// </summary>
    protected void Boot(int seed = 1)
    {
        GameSession.Start(seed, prefs);
    }

    protected string Run(params string[] commands)
    {
        return string.Join("\n", commands.Select(GameSession.Execute));
    }

    protected static bool Shown(UnityEngine.Component c) => c != null && c.gameObject.activeInHierarchy;
    protected static bool Shown(UnityEngine.GameObject g) => g != null && g.activeInHierarchy;

    public void Dispose()
    {
        // File.Delete does not throw when the file was never written.
        File.Delete(prefs);
    }
}
