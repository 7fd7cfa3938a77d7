using System;
using System.IO;
using Host;
using Xunit;

// The engine is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test boots the host afresh with its own GAME_DATA_DIR.</summary>
    public abstract class HostTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected HostTest()
        {
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            GameHost.Boot();
        }

        protected static string Run(params string[] commands)
        {
            StringWriter output = new StringWriter();
            foreach (string c in commands) GameHost.Execute(c, output);
            return output.ToString();
        }

        /// <summary>Saves the profile as a continued game (the tutorial level finished, the UI tutorial as given) and boots it again.</summary>
        protected static void SaveAndBoot(bool uiTutorialFinished = true)
        {
            TutorialManager.Instance.IsTutorialLevelFinish = true;
            TutorialManager.Instance.IsTutorialUIFInish = uiTutorialFinished;
            GameManager.Instance.Save();
            Run("frames 1");
            GameHost.Boot();
        }

        public virtual void Dispose()
        {
            Directory.Delete(DataDir, true);
        }
    }
}
