using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ServicesJobsTests : HostTest
    {
        [Fact]
        public void CloudTestScreenCopiesTheSaveToTheCloudAndBack()
        {
            string local = Path.Combine(DataDir, "save.data"), cloud = Path.Combine(DataDir, "cloud", "save.data");
            Directory.CreateDirectory(Path.GetDirectoryName(cloud));
            File.WriteAllText(local, "first");
            TestICloudScript screen = null;
            Engine.Batch(() => screen = new GameObject("TestICloud").AddComponent<TestICloudScript>());

            screen.CheckICloud();
            Run("gui Save");
            Assert.False(File.Exists(cloud));

            SystemInfo.operatingSystem = "iPhone OS 6.1";
            try
            {
                screen.CheckICloud();
                Run("gui Save");
                Assert.Equal("first", File.ReadAllText(cloud));

                File.WriteAllText(local, "second");
                Run("gui Load", "frames 1");
                Assert.Equal("first", File.ReadAllText(local));
            }
            finally { SystemInfo.operatingSystem = "Android OS 4.0.4"; }
        }
    }
}
