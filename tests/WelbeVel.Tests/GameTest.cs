using System;
using System.IO;
using System.Reflection;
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
            ClearSaveState();
        }

        /// <summary>
        /// The game keeps its save state in static fields of SecurePlayerPrefs and CloudDatabase (the loaded save,
        /// load and save in progress), which a new process starts empty. The game has no call that empties them,
        /// so each test sets them back to those start values, as a fresh start of the game would find them.
        /// </summary>
        protected static void ClearSaveState()
        {
            foreach (Type type in new[] { typeof(SecurePlayerPrefs), typeof(WelbeVel.Cloud.CloudDatabase) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        field.SetValue(null, null);
                    }
                }
            }
        }

        public virtual void Dispose()
        {
            FrameLoop.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
