using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Hirez.Utilities
{
    /// <summary>
    /// The programs' settings files: .NET appSettings XML in the user's application-data folder.
    /// </summary>
    public static class HirezConfigSettings
    {
        public static string GetAppDataPath(string name)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), name);
        }

        /// <summary>
        /// The value of one appSettings key, null when the file has no such key.
        /// </summary>
        public static string ReadSetting(string file, string key)
        {
            string value;
            return ReadSettings(file).TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Every appSettings key of the file with its value.
        /// </summary>
        public static Dictionary<string, string> ReadSettings(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            Dictionary<string, string> settings = new Dictionary<string, string>();
            foreach (XmlElement add in doc.SelectNodes("/configuration/appSettings/add"))
            {
                settings[add.GetAttribute("key")] = add.GetAttribute("value");
            }
            return settings;
        }
    }
}
