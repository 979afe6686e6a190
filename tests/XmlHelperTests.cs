/*
 * Tests XmlHelper and AppConfigXML on files in a temporary folder made for each test instance. It
 * covers adding, reading, listing by value and removing settings nodes, and setting, reading and
 * clearing an attribute of a probing element.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class XmlHelperTests : IDisposable
    {
        /// <summary>
        /// The GUID without hyphens keeps each instance's folder apart, and xUnit builds a new
        /// instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "XmlHelperTests_" + Guid.NewGuid().ToString("N"));

        public XmlHelperTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The delete is recursive, so the XML files the test wrote are removed too.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SettingsFile_AddGetEnumRemove()
        {
            var xml = new XmlHelper.XmlHelper(Path.Combine(dir, "settings.xml"));
            xml.Add("Settings", "Port", "COM3");
            xml.Add("Settings", "AutoDial", "true");
            xml.Add("Settings", "Log", "true");

            // Only names whose value is "true" come back, in the order they were added, so Port,
            // which holds COM3, is left out.
            Assert.Equal(new[] { "AutoDial", "Log" }, xml.EnumNodeNames("Settings", "true"));
            Assert.Equal("COM3", xml.Get("Settings", "Port"));

            xml.Remove("Settings", "AutoDial");
            // A removed node reads as null, while the nodes beside it keep their values.
            Assert.Null(xml.Get("Settings", "AutoDial"));
            Assert.Equal("COM3", xml.Get("Settings", "Port"));
            Assert.Equal(new[] { "Log" }, xml.EnumNodeNames("Settings", "true"));
        }

        [Fact]
        public void AppConfig_AddBindingNodeSetsPrivatePathThatGetReads_RemoveClearsIt()
        {
            var config = new XmlHelper.AppConfigXML(Path.Combine(dir, "app.config.xml"));

            // The new file's template already has a probing element with an empty privatePath.
            config.AddBindingNode("", "probing", "privatePath", "Plugins\\Jalvatec");
            Assert.Equal("Plugins\\Jalvatec", config.GetBindingNodeAttribute("", "probing", "privatePath"));

            config.RemoveBindingNode("", "probing");
            Assert.Null(config.GetBindingNodeAttribute("", "probing", "privatePath"));

            // With no probing element left, AddBindingNode creates one.
            config.AddBindingNode("", "probing", "privatePath", "Plugins");
            Assert.Equal("Plugins", config.GetBindingNodeAttribute("", "probing", "privatePath"));
        }
    }
}
