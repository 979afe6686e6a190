/*
 * Builds a Plugin on a folder that does not exist yet. It checks the defaults it reports and the
 * config.xml it writes, and that a host set on the plugin reaches ctlMain. It then edits Name and
 * Guid in that file and checks that a new Plugin reads them.
 */
using System;
using System.IO;
using Jalvatec;
using PluginInterface;
using Xunit;

namespace Tests
{
    [Collection("Hardware file")]
    public class PluginTests
    {
        /// <summary>
        /// This host does nothing when called, so the test sees only how it is passed along.
        /// </summary>
        private class Host : IPluginHost
        {
            public void Helper(HelperId ID, object Obj, IPlugin Plugin)
            {
            }
        }

        [Fact]
        public void PluginReadsItsConfigAndHandsTheHostToItsControl()
        {
            // Rig is used here only for its setup and its Dispose; Start is never called.
            using (new Rig())
            {
                // The folder sits under a new random directory that is not created beforehand. The
                // config.xml check below shows that Plugin creates it.
                string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Jalvatec");
                Plugin plugin = new Plugin(folder);
                Assert.Equal("Jalvatec", plugin.Name);
                Assert.True(plugin.Enable);
                Assert.True(plugin.Deletable);
                Assert.Equal("", plugin.Category);
                Assert.Equal(Guid.Empty, plugin.Guid);
                Assert.Null(plugin.ItemIcon);
                Assert.Contains("name=\"TestedOS\"", File.ReadAllText(Path.Combine(folder, "config.xml")));

                Host host = new Host();
                plugin.Host = host;
                ctlMain main = (ctlMain)plugin.MainInterface;
                Assert.Same(host, main.PluginHost);
                Assert.Same(plugin, main.Plugin);

                XmlHelper.XmlHelper config = new XmlHelper.XmlHelper(Path.Combine(folder, "config.xml"));
                // Each tag is removed and then added with its new value. The new Plugin must then
                // read Name and Guid from the file.
                config.Remove("Settings", "Name");
                config.Add("Settings", "Name", "3G Modem");
                config.Remove("Settings", "Guid");
                config.Add("Settings", "Guid", "cae3571c-8471-4f77-b2af-3f95e7f40b09");
                plugin = new Plugin(folder);
                Assert.Equal("3G Modem", plugin.Name);
                Assert.Equal(new Guid("cae3571c-8471-4f77-b2af-3f95e7f40b09"), plugin.Guid);
                // Deleting the parent removes the random directory together with the plugin
                // folder.
                Directory.Delete(Path.GetDirectoryName(folder), true);
            }
        }
    }
}
