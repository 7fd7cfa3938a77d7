/*
 * Checks that the TestICloud screen mirrors the save between DataDir/save.data and
 * DataDir/cloud/save.data only once DEVICE_OS is set. Save copies the local file to the cloud, and
 * Load copies the cloud file back over the local one.
 */
using System;
using System.IO;
using Host;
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
            GameHost.Boot("TestICloud");
            Run("tap TestICloud/Check", "gui Save");
            Assert.False(File.Exists(cloud));

            // DEVICE_OS is set for the whole process, so the finally block clears it again;
            // otherwise later tests in the same process would boot with the cloud copy turned on.
            Environment.SetEnvironmentVariable("DEVICE_OS", "iPhone OS 6.1");
            try
            {
                GameHost.Boot("TestICloud");
                Run("tap TestICloud/Check", "gui Save");
                // The first check is the copy to the cloud; then the local file is changed, and
                // one frame after Load the cloud copy "first" has replaced "second".
                Assert.Equal("first", File.ReadAllText(cloud));

                File.WriteAllText(local, "second");
                Run("gui Load", "frames 1");
                Assert.Equal("first", File.ReadAllText(local));
            }
            finally { Environment.SetEnvironmentVariable("DEVICE_OS", null); }
        }
    }
}
