/*
 * Checks that PluginInfo fills in missing config tags with defaults, writes them back to the file,
 * and keeps a tag that was already written.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class PluginHelperTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and calls Dispose after it, so each test gets
        /// its own root, which is removed with everything in it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "PluginHelperTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        [Fact]
        public void PluginInfo_FillsMissingTagsWithDefaults_KeepsWrittenTag()
        {
            // XmlDll loads XmlHelper.dll by file name from the working directory.
            Assert.True(File.Exists("XmlHelper.dll"), "XmlHelper.dll not in " + Environment.CurrentDirectory);

            string path = Path.Combine(root, "Clock");
            Directory.CreateDirectory(path);
            string configFile = Path.Combine(path, "config.xml");
            // The config starts with only Enable set to false, so every other value read below is
            // a default.
            new XmlHelper.XmlHelper(configFile).Add("Settings", "Enable", "false");

            var info = new PluginHelper.PluginInfo(path);

            // The name is taken from the folder name "Clock".
            Assert.Equal("Clock", info.Name);
            Assert.Equal("false", info.Enable);
            Assert.Equal("true", info.Deletable);
            Assert.Equal("", info.Category);
            // A new XmlHelper rereads the file, which shows that the defaults were saved and not
            // only held in memory.
            var xml = new XmlHelper.XmlHelper(configFile);
            Assert.Equal("false", xml.Get("Settings", "PrivateRefDll"));
            Assert.Equal("", xml.Get("Settings", "Company"));
        }
    }
}
