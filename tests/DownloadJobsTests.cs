/*
 * Drives the game with host commands against a bundle server folder and checks the download
 * screen's titles, size text, progress, analytics events, the files kept on the device and the
 * game state reached. Bundles writes a database and zero-filled bundle files into a folder, used
 * both as the server and as the device's kept copy. BootWithBundles sets BUNDLE_SERVER before each
 * boot. Screens records one "show" output per frame so that First can find the first frame where a
 * line appears. Dispose clears the variable so that boots in other tests see no server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Host;
using Xunit;

namespace Game.Tests
{
    /// <summary>The download screen, with BUNDLE_SERVER naming a folder made in the test's GAME_DATA_DIR.</summary>
    public class DownloadJobsTests : HostTest
    {
        /// <summary>
        /// The server folder lives inside the test's data directory, so each test starts with a
        /// server of its own.
        /// </summary>
        string Server { get { return Path.Combine(DataDir, "server"); } }
        /// <summary>
        /// The folder where the tests expect downloaded bundles and their database to end up; a
        /// test can also fill it first to stand for content already on the device.
        /// </summary>
        string Kept { get { return Path.Combine(DataDir, "bundles"); } }

        /// <summary>Writes into folder a database of this version with a bundle of each size, and the bundles.</summary>
        static void Bundles(string folder, int version, params int[] sizes)
        {
            Directory.CreateDirectory(folder);
            List<string> list = new List<string>();
            for (int i = 0; i < sizes.Length; i++)
            {
                // Each bundle is a file of zero bytes of the given size, named bundle0, bundle1
                // and so on in argument order.
                File.WriteAllBytes(Path.Combine(folder, "bundle" + i), new byte[sizes[i]]);
                list.Add("{\"Name\":\"bundle" + i + "\",\"Version\":" + version + ",\"Size\":" + sizes[i] + "}");
            }
            // For example, Bundles(f, 1, 300) writes
            // {"Version":1,"Bundles":[{"Name":"bundle0","Version":1,"Size":300}]}, and with no
            // sizes the list is "Bundles":[].
            File.WriteAllText(Path.Combine(folder, "database.json"), "{\"Version\":" + version + ",\"Bundles\":[" + string.Join(",", list) + "]}");
        }

        static List<string> Screens(int frames)
        {
            List<string> screens = new List<string>();
            // Entry i is the screen after i + 1 frames counted from the call, so list indexes are
            // frame offsets.
            for (int i = 0; i < frames; i++) screens.Add(Run("frames 1", "show"));
            return screens;
        }

        static int First(List<string> screens, string line)
        {
            // Gives -1 when the line never shows, which is why the ordering check also requires
            // checking >= 0.
            return screens.FindIndex(s => s.Contains(line));
        }

        void BootWithBundles()
        {
            // Set again before every boot, including a second boot in the same test.
            Environment.SetEnvironmentVariable("BUNDLE_SERVER", Server);
            GameHost.Boot();
        }

        public override void Dispose()
        {
            // Cleared before the base disposal so that no later test boots against this server.
            Environment.SetEnvironmentVariable("BUNDLE_SERVER", null);
            base.Dispose();
        }

        [Fact]
        public void NewBundlesAreDownloadedKeptAndLoadedBeforeTheGameStarts()
        {
            // Two bundles of 40000 and 20000 bytes make 60000 bytes; 60000 / 1024 = 58.59, shown
            // as "58.6 KB".
            Bundles(Server, 1, 40000, 20000);
            BootWithBundles();
            List<string> screens = Screens(9);
            // Nine frames in, the game is still at INTRO, because it does not start while content
            // is being fetched.
            Assert.Equal(GameManager.State.INTRO, GameManager.Instance.CurrentState);
            screens.AddRange(Screens(5));
            int checking = First(screens, "Download/title: Checking for new content");
            int downloading = First(screens, "Download/title: Downloading new content");
            int loading = First(screens, "Download/title: Loading");
            Assert.True(checking >= 0 && checking < downloading && downloading < loading);
            Assert.Contains("Download/text: 58.6 KB", screens[downloading]);
            // A first download never offers a Cancel button.
            Assert.DoesNotContain("cancelButton", string.Join("", screens));
            Assert.Contains("Download/progress: 0.27", screens[downloading]);
            // Progress reaches 1 on the frame before Loading appears, then starts over for the
            // loading step and reads 0.5 one frame after it.
            Assert.Contains("Download/progress: 1\n", screens[loading - 1]);
            Assert.Contains("Download/progress: 0.5\n", screens[loading + 1]);
            // By the 14th frame the four analytics events have been logged in exactly this order.
            Assert.Contains("(FLURRY)ew2_bundle_downloading_start\\n(FLURRY)ew2_bundle_downloading_finish\\n(FLURRY)ew2_bundle_loading_start\\n(FLURRY)ew2_bundle_loading_finish", screens[13]);
            Assert.Equal(GameManager.State.COMBAT, GameManager.Instance.CurrentState);
            // The kept copy has the server's size, and the database is kept next to it.
            Assert.Equal(20000, new FileInfo(Path.Combine(Kept, "bundle1")).Length);
            Assert.True(File.Exists(Path.Combine(Kept, "database.json")));
        }

        [Fact]
        public void ASecondStartDownloadsNothingAndGoesStraightOn()
        {
            Bundles(Server, 1, 40000, 20000);
            BootWithBundles();
            // Fourteen frames is how long the first test needs to reach COMBAT.
            Run("frames 14");
            // Stored so the end of the test can show that the second boot did not rewrite bundle0.
            DateTime written = File.GetLastWriteTimeUtc(Path.Combine(Kept, "bundle0"));
            BootWithBundles();
            string screens = string.Join("", Screens(8));
            Assert.DoesNotContain("Downloading", screens);
            Assert.DoesNotContain("ew2_bundle_downloading_start", screens);
            Assert.Contains("Download/title: Loading", screens);
            Assert.Equal(GameManager.State.COMBAT, GameManager.Instance.CurrentState);
            Assert.Equal(written, File.GetLastWriteTimeUtc(Path.Combine(Kept, "bundle0")));
        }

        [Fact]
        public void ResumeRestartsOnceANewerDatabaseWaitsAndTakesItIn()
        {
            // The device holds version 1 with a 300-byte bundle, and the server offers version 2
            // with a 100000-byte one, so a download is needed and this time it can be cancelled.
            Bundles(Kept, 1, 300);
            Bundles(Server, 2, 100000);
            BootWithBundles();
            Assert.Contains("Download/cancelButton: Cancel", Run("frames 4", "show"));
            // After a cancel the game still reaches COMBAT on the old bundle, leaves no
            // bundle0.part file and raises RestartNeeded.
            Run("tap Download/cancelButton", "frames 8");
            Assert.True(AppManager.Instance.RestartNeeded);
            Assert.Equal(GameManager.State.COMBAT, GameManager.Instance.CurrentState);
            Assert.Equal(300, new FileInfo(Path.Combine(Kept, "bundle0")).Length);
            Assert.False(File.Exists(Path.Combine(Kept, "bundle0.part")));
            // Pausing and resuming is what starts the postponed download; within 24 frames it is
            // done, RestartNeeded is cleared and the new bundle is kept.
            Run("pause true", "pause false");
            string screens = string.Join("", Screens(24));
            Assert.Contains("Download/title: Downloading new content", screens);
            Assert.False(AppManager.Instance.RestartNeeded);
            Assert.Equal(100000, new FileInfo(Path.Combine(Kept, "bundle0")).Length);
            Assert.Equal(GameManager.State.COMBAT, GameManager.Instance.CurrentState);
            Assert.Empty(UnityEngine.Engine.Errors);
        }

        [Fact]
        public void AnOlderServerDatabaseAsksAndEitherAnswerStartsTheGame()
        {
            // The device holds version 2 and the server version 1, so a popup asks whether to take
            // the older content.
            Bundles(Kept, 2, 300);
            Bundles(Server, 1, 20000);
            BootWithBundles();
            Assert.Contains("GameManager/Popup/text: The server's content is older than this device's. Take the server's?", Run("frames 4", "show"));
            // button4 keeps the device's content, so bundle0 keeps its 300 bytes.
            Run("tap GameManager/Popup/button4", "frames 8");
            Assert.Equal(GameManager.State.COMBAT, GameManager.Instance.CurrentState);
            Assert.Equal(300, new FileInfo(Path.Combine(Kept, "bundle0")).Length);

            BootWithBundles();
            // On a second boot, button2 takes the server's content, so the kept database drops
            // back to version 1.
            Run("frames 4", "tap GameManager/Popup/button2", "frames 8");
            Assert.Equal(GameManager.State.COMBAT, GameManager.Instance.CurrentState);
            Assert.Contains("\"Version\":1", File.ReadAllText(Path.Combine(Kept, "database.json")));
        }

        [Fact]
        public void AnEmptyDatabaseLeavesTheProgressAsItIs()
        {
            // No sizes gives a database with no bundles and a total of zero, which must not turn
            // the progress into NaN the way 0 / 0 would.
            Bundles(Server, 1);
            BootWithBundles();
            string screens = string.Join("", Screens(8));
            Assert.Contains("Download/title: Loading", screens);
            Assert.DoesNotContain("NaN", screens);
            Assert.Equal(GameManager.State.COMBAT, GameManager.Instance.CurrentState);
        }
    }
}
