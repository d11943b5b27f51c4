/*
 * Keeps a Steam-installed product's launch settings in LauncherSettings.json inside the Steam
 * folder. Init looks up the product and loads that file when present, and each settings setter
 * rewrites it. Play starts the game through PatcherEngine, while SetLanguages changes memory only
 * until the next save. Init must succeed first, since saving and Play use the folder it stores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hirez.Logger;
using Hirez.Utilities;
using Newtonsoft.Json;

namespace Hirez.Patcher
{
    /// <summary>
    /// Stand-in for the game as the Steam client installed it: the Steam folder holds the game's
    /// Win64/ and Win32/ executables and LauncherSettings.json, the settings Steam mode keeps
    /// (Version, Use64, CommandLineExtras, Language, Languages).
    /// </summary>
    public class SteamEngine
    {
        private const string MODULE = "STEAM";
        private const string ConfigName = "LauncherSettings.json";

        private class JsonConfig
        {
            public string Version = "";
            public bool Use64;
            public string CommandLineExtras = "";
            public string Language = "English";
            public List<string> Languages = new List<string>();
        }

        private JsonConfig Config = new JsonConfig();
        private string Folder;
        private Tuple<string, string, string> ProductEntry = Tuple.Create("", "", "");
        private QLogger Logger;
        private string DiscoveryCommandLine;

        public int RestartCount { get; set; }

        public string ProductName
        {
            get { return ProductEntry.Item1; }
        }

        public string ProductVersion
        {
            get { return Config.Version; }
        }

        public bool Use64
        {
            get { return Config.Use64; }
            set { Config.Use64 = value; SaveJsonConfig(); }
        }

        public string CommandLineExtras
        {
            get { return Config.CommandLineExtras; }
            set { Config.CommandLineExtras = value; SaveJsonConfig(); }
        }

        /// <summary>
        /// The game's language, by its English name.
        /// </summary>
        public string Language
        {
            get { return Config.Language; }
            set { Config.Language = value; SaveJsonConfig(); }
        }

        /// <summary>
        /// False for an unknown product or a missing folder.
        /// </summary>
        public bool Init(int gameId, int productId, string steamFolder)
        {
            Tuple<string, string, string> entry;
            if (null == steamFolder || !Directory.Exists(steamFolder) || !PatcherEngine.WellKnownProducts.TryGetValue(productId, out entry))
            {
                return false;
            }
            ProductEntry = entry;
            Folder = steamFolder;
            Logger = new QLogger(true, Path.Combine(HirezConfigSettings.GetAppDataPath("MiviTra"), "log"), null, "Steam_");
            string config = Path.Combine(Folder, ConfigName);
            if (File.Exists(config))
            {
                Config = JsonConvert.DeserializeObject<JsonConfig>(File.ReadAllText(config));
            }
            Log("Steam engine started for game " + gameId + ", product " + productId + " in " + Folder);
            return true;
        }

        public void Log(string message)
        {
            if (null != Logger)
            {
                Logger.LogInfo(MODULE, message);
            }
        }

        public void SetDiscoveryCommandLine(string commandLine)
        {
            DiscoveryCommandLine = commandLine;
        }

        public void SetLanguages(IEnumerable<string> languages)
        {
            Config.Languages = languages.ToList();
        }

        public void SaveJsonConfig()
        {
            File.WriteAllText(Path.Combine(Folder, ConfigName), JsonConvert.SerializeObject(Config, Formatting.Indented));
        }

        public bool Play()
        {
            return PatcherEngine.StartGame(Folder, ProductEntry.Item3, Use64, DiscoveryCommandLine, CommandLineExtras, Log);
        }
    }
}
