using System;
using System.Collections.Generic;
using System.IO;

namespace Ini
{
    /// <summary>
    /// Keeps an ini file's sections and keys in memory; names match without regard to case.
    /// </summary>
    public class IniParser
    {
        private string iniFilePath;
        private Dictionary<string, Dictionary<string, string>> sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A file that is not there yet gives an empty parser; SaveSettingsFile creates it.
        /// </summary>
        public IniParser(string iniPath)
        {
            iniFilePath = iniPath;
            if (!File.Exists(iniPath))
                return;

            Dictionary<string, string> section = null;
            foreach (string line in File.ReadAllLines(iniPath))
            {
                string text = line.Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    section = GetSection(text.Substring(1, text.Length - 2).Trim());
                }
                else if (section != null && text.IndexOf('=') > 0)
                {
                    int equals = text.IndexOf('=');
                    section[text.Substring(0, equals).Trim()] = text.Substring(equals + 1).Trim();
                }
            }
        }

        private Dictionary<string, string> GetSection(string name)
        {
            Dictionary<string, string> section;
            if (!sections.TryGetValue(name, out section))
            {
                section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                sections[name] = section;
            }
            return section;
        }

        /// <summary>
        /// Returns null when the section or the key is not there.
        /// </summary>
        public string GetSetting(string sectionName, string settingName)
        {
            Dictionary<string, string> section;
            string value;
            if (sections.TryGetValue(sectionName, out section) && section.TryGetValue(settingName, out value))
                return value;
            return null;
        }

        /// <summary>
        /// Adds the key or replaces its value; nothing reaches the file before SaveSettingsFile.
        /// </summary>
        public void AddSetting(string sectionName, string settingName, string settingValue)
        {
            GetSection(sectionName)[settingName] = settingValue;
        }

        public void SaveSettingsFile()
        {
            using (StreamWriter writer = new StreamWriter(iniFilePath))
            {
                foreach (KeyValuePair<string, Dictionary<string, string>> section in sections)
                {
                    writer.WriteLine("[" + section.Key + "]");
                    foreach (KeyValuePair<string, string> setting in section.Value)
                    {
                        writer.WriteLine(setting.Key + "=" + setting.Value);
                    }
                    writer.WriteLine();
                }
            }
        }
    }
}
