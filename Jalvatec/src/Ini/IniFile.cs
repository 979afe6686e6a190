/*
 * Each IniFile owns one IniParser built from the constructor's path and passes every read, write
 * and save straight to it, so behaviour on missing sections or keys comes entirely from that
 * parser.
 */
namespace Ini
{
    /// <summary>
    /// Create a New INI file to store or load data
    /// </summary>
    public class IniFile
    {
        public string path;
        IniParser iniParser;

        public IniFile(string INIPath)
        {
            path = INIPath;

            iniParser = new IniParser(INIPath);
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            iniParser.AddSetting(Section, Key, Value);
        }

        public void IniSaveSettings()
        {
            iniParser.SaveSettingsFile();
        }

        public string IniReadValue(string Section, string Key)
        {
            return iniParser.GetSetting(Section, Key);
        }
    }
}
