using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using Hirez.Logger;
using Hirez.Patcher.Data;
using Hirez.Utilities;

namespace Hirez.Patcher
{
    /// <summary>
    /// Stand-in for the patcher and its patch server. The "server" is the PatchSource folder named
    /// in MiviTra.config: &lt;PatchSource&gt;/&lt;folder&gt;/ holds a product's current build and
    /// &lt;PatchSource&gt;/&lt;folder&gt;.config its manifest (Version, TestClient, DLC, CommandLine,
    /// Languages); an update copies the build's files into &lt;InstallAppRoot&gt;/&lt;folder&gt;/, a few
    /// each tick. What the engine keeps goes to the product's SingleProductState.
    /// </summary>
    public class PatcherEngine
    {
        private const string MODULE = "ENGINE";
        private const int FilesPerTick = 2;

        /// <summary>
        /// Product ID: (display name, also the shortcut's name; folder under the install root;
        /// game executable). Product 14 is a DLC of product 13.
        /// </summary>
        public static Dictionary<int, Tuple<string, string, string>> WellKnownProducts = new Dictionary<int, Tuple<string, string, string>>()
        {
            { 10, Tuple.Create("Carol Live", "Carol", "Carol.exe") },
            { 13, Tuple.Create("Alice Quest", "Alice", "Alice.exe") },
            { 14, Tuple.Create("Bob Expansion", "Bob", "Bob.exe") },
        };

        /// <summary>
        /// Takes the old state's product of the state's ID into the state.
        /// </summary>
        public static void ConvertFromOldState(SingleProductState state, PatcherState oldState)
        {
            Product oldProduct;
            if (!oldState.IsNew && oldState.ProductDictionary.TryGetValue(state.ProductId, out oldProduct))
            {
                state.TheProduct = oldProduct;
            }
        }

        /// <summary>
        /// A setting of MiviTra.config, null without the file or the key.
        /// </summary>
        internal static string ReadConfig(string key)
        {
            string config = Path.Combine(HirezConfigSettings.GetAppDataPath("MiviTra"), "MiviTra.config");
            return File.Exists(config) ? HirezConfigSettings.ReadSetting(config, key) : null;
        }

        /// <summary>
        /// The settings of a product's manifest in the patch source, null when it has none.
        /// </summary>
        internal static Dictionary<string, string> ReadManifest(string source, int productId)
        {
            Tuple<string, string, string> product;
            if (null == source || !WellKnownProducts.TryGetValue(productId, out product))
            {
                return null;
            }
            string manifest = Path.Combine(source, product.Item2 + ".config");
            return File.Exists(manifest) ? HirezConfigSettings.ReadSettings(manifest) : null;
        }

        /// <summary>
        /// Starts &lt;folder&gt;/Win64/&lt;exe&gt; or Win32/&lt;exe&gt; with the command line and the extras; false
        /// when it cannot start.
        /// </summary>
        internal static bool StartGame(string folder, string exe, bool use64, string commandLine, string extras, Action<string> log)
        {
            string file = Path.Combine(folder, use64 ? "Win64" : "Win32", exe);
            string arguments = ((commandLine ?? "") + " " + (extras ?? "")).Trim();
            log("Starting " + file + " " + arguments);
            try
            {
                Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(file) });
                return true;
            }
            catch (Exception ex)
            {
                log("Could not start the game: " + ex.Message);
                return false;
            }
        }

        private SingleProductState State = new SingleProductState() { TheProduct = new Product() };
        private Tuple<string, string, string> ProductEntry = Tuple.Create("", "", "");
        private QLogger Logger;
        private bool SteamMode;
        private string InstallAppRoot;
        private string PatchSource;
        private string DiscoveryCommandLine;
        private readonly Queue<PError> Errors = new Queue<PError>();
        private List<string> FilesToCopy;
        private int FilesInUpdate;
        private string UpdateVersion;
        private bool ShutdownOnCompletion;

        public int RestartCount { get; set; }
        public bool IsTrayMode { get; set; }
        public bool IsPlayable { get; private set; }
        public bool IsPaused { get; private set; }
        public string Status { get; private set; }
        public int PercentCompleted { get; private set; }
        public bool TestClient { get; private set; }
        /// <summary>
        /// Product ID and name of each DLC the manifest lists.
        /// </summary>
        public Dictionary<int, string> DLCNames { get; private set; }
        public Translator Translate { get; private set; }

        public PatcherEngine()
        {
            Status = "";
            DLCNames = new Dictionary<int, string>();
            Translate = new Translator(null);
        }

        public bool IsUpdating
        {
            get { return null != FilesToCopy; }
        }

        public bool IsBusy
        {
            get { return IsUpdating; }
        }

        public string ProductName
        {
            get { return State.TheProduct.Name; }
        }

        /// <summary>
        /// The installed version, empty when the product is not installed.
        /// </summary>
        public string ProductVersion
        {
            get { return State.TheProduct.Version; }
        }

        public string LauncherVersion
        {
            get
            {
                Assembly launcher = Assembly.GetEntryAssembly();
                return (null == launcher) ? "" : launcher.GetName().Version.ToString();
            }
        }

        public bool Use64
        {
            get { return State.Use64; }
            set { State.Use64 = value; State.Save(); }
        }

        public bool MinimizeToTray
        {
            get { return State.MinimizeToTray; }
            set { State.MinimizeToTray = value; State.Save(); }
        }

        public string CommandLineExtras
        {
            get { return State.CommandLineExtras; }
            set { State.CommandLineExtras = value; State.Save(); }
        }

        /// <summary>
        /// The launcher's language, by its English name.
        /// </summary>
        public string Language
        {
            get { return State.Language; }
            set { State.Language = value; State.Save(); }
        }

        public List<string> SupportedLanguages
        {
            get { return Translate.Languages; }
        }

        public bool IsRunning
        {
            get { return ProductEntry.Item3.Length > 0 && Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ProductEntry.Item3)).Length > 0; }
        }

        private string InstallFolder(int productId)
        {
            return Path.Combine(InstallAppRoot, WellKnownProducts[productId].Item2);
        }

        public bool Init(int gameId, int productId, bool steamMode, string steamFolder)
        {
            if (!WellKnownProducts.TryGetValue(productId, out ProductEntry))
            {
                ProductEntry = Tuple.Create("", "", "");
                return false;
            }
            string appData = HirezConfigSettings.GetAppDataPath("MiviTra");
            Logger = new QLogger(true, Path.Combine(appData, "log"), null, "Launcher_");
            SteamMode = steamMode;
            InstallAppRoot = ReadConfig("InstallAppRoot");
            if ((null == InstallAppRoot) || (InstallAppRoot.Length < 4))
            {
                InstallAppRoot = Path.Combine(HirezUtils.GetExecutingPath(), "MiviTra");
            }
            PatchSource = ReadConfig("PatchSource");
            Translate = new Translator((null == PatchSource) ? null : Path.Combine(PatchSource, "lang"));

            State = SingleProductState.LoadFromFile(productId, Path.Combine(appData, "state"));
            if (null == State.TheProduct)
            {
                State.TheProduct = new Product() { Id = productId, Name = ProductEntry.Item1 };
                State.Save();
            }
            try
            {
                Translate.Code = State.Language;
            }
            catch (ArgumentException ex)
            {
                Log(ex.Message);
            }
            Log("Engine started for game " + gameId + ", product " + productId + (steamMode ? ", Steam folder " + steamFolder : ""));
            return true;
        }

        public void Log(string message)
        {
            if (null != Logger)
            {
                Logger.LogInfo(MODULE, message);
            }
        }

        public void UILaunched()
        {
            Log("UI launched");
        }

        /// <summary>
        /// The install root can be made and written to; else a warning is queued.
        /// </summary>
        public bool OneTimeCompatibleMachineChecks()
        {
            try
            {
                Directory.CreateDirectory(InstallAppRoot);
                string probe = Path.Combine(InstallAppRoot, ".write-check");
                File.WriteAllText(probe, "");
                File.Delete(probe);
                return true;
            }
            catch (Exception ex)
            {
                Errors.Enqueue(new PError("Cannot write to the install folder " + InstallAppRoot + ": " + ex.Message, false, false));
                return false;
            }
        }

        /// <summary>
        /// Stand-in for Windows ACLs: gives everyone full control of the install root where the
        /// platform has ACLs; elsewhere (Mono) it logs that and goes on.
        /// </summary>
        public void GrantEveryoneDirPermissions()
        {
            try
            {
                DirectoryInfo root = Directory.CreateDirectory(InstallAppRoot);
                DirectorySecurity security = root.GetAccessControl();
                security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                root.SetAccessControl(security);
                Log("Granted everyone full control of " + InstallAppRoot);
            }
            catch (Exception ex)
            {
                Log("Could not grant everyone full control of " + InstallAppRoot + ": " + ex.Message);
            }
        }

        /// <summary>
        /// A product folder already under the install root that the state does not know counts
        /// as installed.
        /// </summary>
        public void LookForDirectInstalledProduct()
        {
            if (null != InstallAppRoot && ProductVersion.Length == 0 && Directory.Exists(InstallFolder(State.ProductId)))
            {
                Log("Found " + ProductName + " installed in " + InstallAppRoot);
                State.TheProduct.Version = "0";
                State.Save();
                IsPlayable = true;
            }
        }

        public void AsyncConnectToServer()
        {
            CheckForUpdatesNow();
        }

        /// <summary>
        /// Reads the manifest; a version other than the installed one, or a subscribed DLC not
        /// installed, starts an update. In Steam mode Steam keeps the game: nothing is updated.
        /// </summary>
        public void CheckForUpdatesNow()
        {
            if (null == InstallAppRoot || IsUpdating)
            {
                return;
            }
            Dictionary<string, string> manifest = ReadManifest(PatchSource, State.ProductId);
            if (null == manifest)
            {
                Errors.Enqueue(new PError("Could not reach the patch server", false, false));
                IsPlayable = SteamMode || ProductVersion.Length > 0;
                Status = IsPlayable ? "Ready" : "Patch server not reachable";
                return;
            }
            string value;
            TestClient = manifest.TryGetValue("TestClient", out value) && value == "true";
            DLCNames = new Dictionary<int, string>();
            if (manifest.TryGetValue("DLC", out value))
            {
                foreach (int dlc in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse))
                {
                    DLCNames[dlc] = WellKnownProducts[dlc].Item1;
                }
            }

            List<int> toInstall = new List<int>();
            if (!SteamMode && manifest["Version"] != ProductVersion)
            {
                toInstall.Add(State.ProductId);
            }
            toInstall.AddRange(State.SubscribedDLC.Where(dlc => !SteamMode && DLCNames.ContainsKey(dlc) && !Directory.Exists(InstallFolder(dlc))));
            if (toInstall.Count == 0)
            {
                IsPlayable = true;
                PercentCompleted = 100;
                Status = "Ready";
                return;
            }

            FilesToCopy = new List<string>();
            foreach (int product in toInstall)
            {
                string name = WellKnownProducts[product].Item2;
                string folder = Path.Combine(PatchSource, name);
                FilesToCopy.AddRange(Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(file => Path.Combine(name, file.Substring(folder.Length + 1))));
            }
            FilesInUpdate = FilesToCopy.Count;
            UpdateVersion = manifest["Version"];
            PercentCompleted = 0;
            IsPlayable = false;
            IsPaused = false;
            Status = "Updating";
            Log("Update to " + UpdateVersion + " started: " + FilesInUpdate + " files");
        }

        /// <summary>
        /// Copies the next files of a running update; at its end the version is saved and the
        /// product is playable.
        /// </summary>
        public void DoTick()
        {
            if (!IsUpdating || IsPaused)
            {
                return;
            }
            try
            {
                foreach (string file in FilesToCopy.Take(FilesPerTick).ToList())
                {
                    string target = Path.Combine(InstallAppRoot, file);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(Path.Combine(PatchSource, file), target, true);
                    FilesToCopy.Remove(file);
                }
            }
            catch (Exception ex)
            {
                FilesToCopy = null;
                Status = "Update failed";
                Log("Update failed: " + ex);
                Errors.Enqueue(new PError("The update failed: " + ex.Message, true, false));
                return;
            }
            PercentCompleted = (FilesInUpdate == 0) ? 100 : (FilesInUpdate - FilesToCopy.Count) * 100 / FilesInUpdate;
            Status = "Updating " + PercentCompleted + "%";
            if (FilesToCopy.Count > 0)
            {
                return;
            }

            FilesToCopy = null;
            State.TheProduct.Version = UpdateVersion;
            State.Save();
            IsPlayable = true;
            Status = "Ready";
            Log("Update to " + UpdateVersion + " complete");
            Errors.Enqueue(new PError(ProductName + " is up to date", false, true));
            if (ShutdownOnCompletion)
            {
                Application.Exit();
            }
        }

        public void Pause()
        {
            IsPaused = true;
            Status = "Paused";
        }

        public void Resume()
        {
            IsPaused = false;
            Status = "Updating " + PercentCompleted + "%";
        }

        public void SetShutdownOnCompletion(bool shutdown)
        {
            ShutdownOnCompletion = shutdown;
        }

        public void SetDiscoveryCommandLine(string commandLine)
        {
            DiscoveryCommandLine = commandLine;
        }

        public bool Play()
        {
            return StartGame(InstallFolder(State.ProductId), ProductEntry.Item3, Use64, DiscoveryCommandLine, CommandLineExtras, Log);
        }

        public bool DLCIsInstalled(int productId)
        {
            return State.SubscribedDLC.Contains(productId);
        }

        /// <summary>
        /// Subscribing installs the DLC at the next update; unsubscribing removes it.
        /// </summary>
        public void SubscribeDLC(int productId, bool subscribe)
        {
            State.SubscribedDLC.Remove(productId);
            if (subscribe)
            {
                State.SubscribedDLC.Add(productId);
            }
            else if (Directory.Exists(InstallFolder(productId)))
            {
                Directory.Delete(InstallFolder(productId), true);
            }
            State.Save();
            Log((subscribe ? "Subscribed to DLC " : "Unsubscribed from DLC ") + productId);
        }

        /// <summary>
        /// The next queued error, warning or info; null when there is none.
        /// </summary>
        public PError GetError()
        {
            return (Errors.Count > 0) ? Errors.Dequeue() : null;
        }
    }
}
