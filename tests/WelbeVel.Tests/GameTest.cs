using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's frame loop and the game's singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelbeVel.Tests
{
    /// <summary>
    /// Base of the tests that run the game's code on the engine stand-in: each test gets its own data folder
    /// (persistentDataPath) and starts from an empty frame loop.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "welbevel-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
            FrameLoop.Reset();
        }

        public virtual void Dispose()
        {
            FrameLoop.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
