/*
 * Checks the boot two ways. RunStart launches Start.dll from the test output folder as a child
 * process and returns its console log, so each run is a fresh start. The first test runs it twice
 * over the one DataPath from GameTest, so the second boot reads what the first saved. The
 * permission test instead builds PreInitialization in this process and steps the frame loop.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace WelbeVel.Tests
{
    public class BootTests : GameTest
    {
        /// <summary>
        /// A boot is a process start: the start program runs in a process of its own, so nothing of other tests is
        /// in it. The data folder is the device's, kept from one run to the next.
        /// </summary>
        private string RunStart()
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Start.dll"))
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            // Both runs get this test's folder, which is how the second boot finds the first
            // boot's cloud save and consent answer.
            start.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
            using (var process = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // output pipe.
                string log = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return log;
            }
        }

        [Fact]
        public void BootSignsInLoadsTheSavesAsksForAdsConsentReachesTheHub_AndTheNextBootReadsBackTheCloudSave()
        {
            string first = RunStart();
            Assert.Contains("Authenticated succesful: True", first);
            Assert.Contains("On Local Data Loaded", first);
            Assert.Contains("Creating new cloud save file", first);
            Assert.Contains("The game asked for its next scene: 1", first);
            Assert.Contains("Saved data to cloud True", first);
            // Scene 1 holds the load until the player has answered the ads-consent panel.
            int shown = first.IndexOf("The game shows the ads-consent panel");
            int answered = first.IndexOf("The player answers the ads-consent panel");
            // Passes only if both lines were logged and the panel came first: a missing shown line
            // gives -1, which is below the range.
            Assert.InRange(shown, 0, answered);
            Assert.Contains("Scenes the game asked for while the panel is shown: none", first);
            Assert.True(first.IndexOf("The game asked for its next scene: Hub") > answered);

            string second = RunStart();
            Assert.DoesNotContain("ads-consent panel", second);
            Assert.Contains("Cloud Data found", second);
            Assert.DoesNotContain("Creating new cloud save file", second);
            // The newline makes this match only a time of exactly 0, so a line such as Cloud time
            // played: 0.5 would not count.
            Assert.DoesNotContain("Cloud time played: 0\n", second);
            Assert.Contains("The game asked for its next scene: Hub", second);
        }

        [Fact]
        public void DeniedStoragePermission_ShowsTheDeniedPanelAndHoldsTheNextScene()
        {
            const string storage = "android.permission.WRITE_EXTERNAL_STORAGE";
            AndroidPermissionsManager.DeniedPermissions.Add(storage);
            try
            {
                // The panels are set and hidden while the root is inactive; the check after
                // activation expects PreInitialization to show the request panel itself.
                var root = new GameObject("PreInitialization");
                root.SetActive(false);
                var boot = root.AddComponent<PreInitialization>();
                boot.PermissionRequest = new GameObject("PermissionRequest");
                boot.PermissionDenied = new GameObject("PermissionDenied");
                boot.SettingsButton = new GameObject("SettingsButton");
                boot.EnableButton = new GameObject("EnableButton");
                foreach (var panel in new[] { boot.PermissionRequest, boot.PermissionDenied, boot.SettingsButton, boot.EnableButton })
                    panel.SetActive(false);
                root.SetActive(true);
                Assert.True(boot.PermissionRequest.activeSelf);

                boot.RequestPermission();
                FrameLoop.Run(60);

                Assert.False(boot.PermissionRequest.activeSelf);
                Assert.True(boot.PermissionDenied.activeSelf);
                // No Java VM answers the rationale question, so only the settings page can grant the permission.
                Assert.True(boot.SettingsButton.activeSelf);
                Assert.False(boot.EnableButton.activeSelf);
                // The denied permission must hold the boot: no scene is requested.
                Assert.Empty(SceneManager.Requested);
            }
            finally
            {
                // The denied set is static and shared by later tests, so it is emptied even when
                // an assertion fails.
                AndroidPermissionsManager.DeniedPermissions.Remove(storage);
            }
        }
    }
}
