using System.Diagnostics;
using System.IO;
using Xunit;

namespace WelbeVel.Tests
{
    public class BootTests : GameTest
    {
        /// <summary>
        /// The boot is a process start: the start program runs in a process of its own, so no state of other
        /// tests is in it.
        /// </summary>
        [Fact]
        public void FirstSceneSignsInLoadsTheSavesAndAsksForSceneOne()
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Start.dll"))
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
            using (var process = Process.Start(start))
            {
                string log = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                Assert.Equal(0, process.ExitCode);
                Assert.Contains("Authenticated succesful: True", log);
                Assert.Contains("On Local Data Loaded", log);
                Assert.Contains("On Cloud Data Loaded: True", log);
                Assert.EndsWith("The game asked for its next scene: 1", log.TrimEnd());
            }
        }
    }
}
