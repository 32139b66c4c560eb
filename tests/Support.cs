// Shared test setup: serial tests and a clean engine per test.
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Support
{
    public static void Fresh()
    {
        Engine.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "quarivio-tests-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
    }
}
