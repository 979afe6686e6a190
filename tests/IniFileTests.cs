/*
 * Round-trips settings through IniFile. A second write to a key replaces the first, nothing
 * reaches disk before IniSaveSettings, a new IniFile reads the saved values with section and key
 * names in any case, and a missing key gives null.
 */
using System.IO;
using Ini;
using Xunit;

namespace Tests
{
    public class IniFileTests
    {
        [Fact]
        public void SavedValuesAreReadBackByTheNextIniFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            IniFile ini = new IniFile(path);
            Assert.Null(ini.IniReadValue("Info", "APN"));
            ini.IniWriteValue("Info", "APN", "internet");
            ini.IniWriteValue("Info", "APN", "broadband");
            ini.IniWriteValue("SIM", "Holder", "1");
            Assert.False(File.Exists(path));
            ini.IniSaveSettings();

            IniFile again = new IniFile(path);
            // The lookup uses lower case where the write used "Info" and "APN".
            Assert.Equal("broadband", again.IniReadValue("info", "apn"));
            Assert.Equal("1", again.IniReadValue("SIM", "Holder"));
            Assert.Null(again.IniReadValue("SIM", "APN"));
            Assert.Contains("[Info]", File.ReadAllText(path));
            Assert.Contains("APN=broadband", File.ReadAllText(path));
            File.Delete(path);
        }
    }
}
