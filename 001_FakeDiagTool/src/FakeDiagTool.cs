/*
 * Works as a Windows Forms uninstaller driven by an "uninstall=" command-line switch. The
 * constructor parses the arguments, resolves the install root from a config file, and, when a
 * product ID or the all-products value was given, asks the user to confirm and then removes that
 * product. Removing one product stops its listed executables, then deletes its uninstall entry,
 * shortcuts and install folder, each in its own try block so one failure does not stop the later
 * steps. The all-products path does this for every entry in PatcherEngine.WellKnownProducts,
 * clears the app-data config, state and log data, and then launches the system's complete
 * uninstaller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Security;
using Hirez.Patcher;
using Hirez.Utilities;

namespace FakeDiagTool
{
	public partial class FakeDiagTool : Form
	{
		/// <summary>
		/// Tag passed with every log call from this class.
		/// </summary>
		private const string MODULE = "FAKEDIAG";
        /// <summary>
        /// Folder that holds each product's install folder; ProcessConfigFile sets it, and
        /// DoUninstall(int) joins a product's folder name onto it.
        /// </summary>
        private string InstalledAppRoot;
        /// <summary>
        /// Set only by parseCommandLine when an "uninstall=" switch was parsed; the constructor
        /// needs both this and a product ID other than -1 before it uninstalls.
        /// </summary>
        private bool UninstallMode = false;

        private Hirez.Logger.QLogger Logger;

        private Dictionary<int, List<string>> _WellKnownExecutables;
        /// <summary>
        /// Built on first access and cached in the backing field, so later reads return the same
        /// dictionary; maps a product ID to the executable names DoUninstall(int) stops before
        /// removing files.
        /// </summary>
        public Dictionary<int, List<string>> WellKnownExecutables
        {
            get
            {
                if(null != _WellKnownExecutables)
                {
                    return _WellKnownExecutables;
                }
                _WellKnownExecutables = new Dictionary<int, List<string>>();

                _WellKnownExecutables[13] = new List<string>(){"Alice.exe"};
                _WellKnownExecutables[14] = new List<string>(){"Bob.exe"};

                // Several IDs share one list of names, and a product can list two executables;
                // each is stopped in turn.
                _WellKnownExecutables[16] = new List<string>(){"Smite.exe", "SmiteEAC.exe"};
                _WellKnownExecutables[17] = new List<string>(){"Smite.exe", "SmiteEAC.exe"};
                _WellKnownExecutables[19] = new List<string>(){"Smite.exe", "SmiteEAC.exe"};

                _WellKnownExecutables[309] = new List<string>(){"Smite.exe", "SmiteEAC.exe"};
                _WellKnownExecutables[310] = new List<string>(){"Smite.exe", "SmiteEAC.exe"};
                _WellKnownExecutables[312] = new List<string>(){"Smite.exe", "SmiteEAC.exe"};
                _WellKnownExecutables[313] = new List<string>(){"Smite.exe", "SmiteEAC.exe"};

                _WellKnownExecutables[350] = new List<string>(){"Tactics.exe"};
                _WellKnownExecutables[351] = new List<string>(){"Tactics.exe"};
                _WellKnownExecutables[352] = new List<string>(){"Tactics.exe"};

                _WellKnownExecutables[401] = new List<string>(){"Paladins.exe", "PaladinsEAC.exe"};
                _WellKnownExecutables[402] = new List<string>(){"Paladins.exe", "PaladinsEAC.exe"};
                _WellKnownExecutables[403] = new List<string>(){"Paladins.exe", "PaladinsEAC.exe"};

                _WellKnownExecutables[701] = new List<string>() { "Realm.exe", "RealmEAC.exe" };
                _WellKnownExecutables[702] = new List<string>() { "Realm.exe", "RealmEAC.exe" };
                _WellKnownExecutables[703] = new List<string>() { "Realm.exe", "RealmEAC.exe" };

                return _WellKnownExecutables;
            }
        }

        /// <summary>
        /// -1 means no usable ID was parsed; it can also hold PatcherConstants.UNINSTALL_ALL.
        /// </summary>
        private int UninstallProductID = -1;

		public FakeDiagTool(String[] args)
		{
			// The order matters: the arguments choose the product, the config sets
			// InstalledAppRoot, and only then can PrepareUninstall delete folders under that root.
			InitializeComponent();

            // The logger writes to the user's temp folder, so its files survive the removal of the
            // app-data log folder during a full uninstall.
            Logger = new Hirez.Logger.QLogger(true, Path.GetTempPath(), null, "HiPatchUninstall_");

            parseCommandLine(args);
            ProcessConfigFile();

            if(UninstallMode && UninstallProductID != -1)
            {
                // When the user confirms, PrepareUninstall ends the process, so Application.Run in
                // Main never shows the form; declining returns here and the form opens.
                PrepareUninstall();
            }
        }

        private string StateFilePath
        {
            // Per-product state file under the current app-data folder; OldStateFilePath points to
            // the same name under the older folder.
            get { return Path.Combine(Hirez.Utilities.HirezConfigSettings.GetAppDataPath("MiviTra"), "state"); }
        }
        private string OldStateFilePath
        {
            get { return Path.Combine(Hirez.Utilities.HirezConfigSettings.GetAppDataPath("HiPatchService"), "state"); }
        }

        private void ProcessConfigFile()
        {
            try
            {
                // Default root, kept when neither config file exists.
                InstalledAppRoot = Hirez.Utilities.HirezUtils.GetExecutingPath() + "\\MiviTra";

                string ConfigFile = Path.Combine(Hirez.Utilities.HirezConfigSettings.GetAppDataPath("MiviTra"), "MiviTra.config");
                // The current config file is preferred, and the older folder's config is read only
                // when it is missing.
                if(! File.Exists(ConfigFile))
                {
                    ConfigFile = Path.Combine(Hirez.Utilities.HirezConfigSettings.GetAppDataPath("HiPatchService"), "HiPatchService.config");
                }
                
                if (! File.Exists(ConfigFile))
                {
                    return;
                }

                InstalledAppRoot = Hirez.Utilities.HirezConfigSettings.ReadSetting(ConfigFile, "InstallAppRoot");
                // A missing or very short setting falls back to the default; for example a
                // three-character value such as a bare drive root fails the length test.
                if((null == InstalledAppRoot) || (InstalledAppRoot.Length < 4))
                {
                    InstalledAppRoot = Hirez.Utilities.HirezUtils.GetExecutingPath() + "\\MiviTra";
                }
            }
            catch(Exception ex) 
            {
                // Any failure is logged as info only, and InstalledAppRoot keeps whatever value it
                // held.
                Logger.LogInfo(MODULE, "Read config file" + ex.ToString());
            }
        }

        private void parseCommandLine(string[] args)
        {
            foreach (string arg in args)
            {
                try
                {
                    // Lowercasing makes the switch case-insensitive: "Uninstall=402" becomes
                    // "uninstall=402", the prefix is removed, and int.Parse yields 402.
                    string Switch = arg.ToLower();

                    if (Switch.StartsWith("uninstall="))
                    {
                        if (Switch.EndsWith("all"))
                        {
                            // The all-products switch calls into AppLibrary while the arguments
                            // are still being parsed, before the user is asked to confirm.
                            Hirez.Patcher.AppLibrary.RestoreFinalUninstallEntryToInstallShield();
                            UninstallProductID = PatcherConstants.UNINSTALL_ALL;
                        }
                        else
                        {
                            // A value that is not a number throws here, and the empty catch skips
                            // the argument, so UninstallMode stays unchanged; if several switches
                            // parse, the last one wins.
                            UninstallProductID = int.Parse(Switch.Replace("uninstall=", ""));
                        }
                        UninstallMode = true;
                    }
                }
                catch { }
            }
        }


        private void PrepareUninstall()
        {
            bool UninstallAll = false;
            if (UninstallProductID == PatcherConstants.UNINSTALL_ALL)
            {
                //special case uninstall all
                UninstallAll = true;
            }

            // For the all-products case this loads state under the UNINSTALL_ALL value; that state
            // is used only for the prompt text, which that case does not read.
            Hirez.Patcher.SingleProductState State = Hirez.Patcher.SingleProductState.LoadFromFile(UninstallProductID, StateFilePath);
            if (State.IsNew)
            {
                // A new, empty state means no current record, so the older state file is loaded
                // and ConvertFromOldState copies its data into State.
                Hirez.Patcher.PatcherState OldState = Hirez.Patcher.PatcherState.LoadFromFile(OldStateFilePath);
                Hirez.Patcher.Data.Product OldProduct = null;
                Hirez.Patcher.PatcherEngine.ConvertFromOldState(State, OldState);
                if (!OldState.IsNew)
                {
                    if (OldState.ProductDictionary.TryGetValue(UninstallProductID, out OldProduct))
                    {
                        Logger.LogWarning(MODULE, "Imported " + OldProduct + " from V5 state file");
                    }
                }
            }

            string Message;

            try
            {
                if(UninstallAll)
                {
                    Message = "Do you want to completely uninstall all MiviTra and software from your system?";
                }
                else
                {
                    // If State has no product, reading Name throws and the catch below switches to
                    // a generic prompt.
                    Message = "Do you want to uninstall XXX?".Replace("XXX", State.TheProduct.Name);
                }
            }
            catch(Exception)
            {
                Message = "Are you sure you want to uninstall the game";
            }

            DialogResult res = MessageBox.Show(Message, "Uninstall", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (res == DialogResult.Yes)
            {

                if (UninstallAll)
                {
                    //Show the hour glass cursor until uninstall done
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                }

                DoUninstall();

                // The process ends here after the uninstall, so nothing after the prompt runs on
                // the Yes path.
                Environment.Exit(1);
            } 
        }

        private void DoUninstall(int productId)
        {
            // IDs with no entry here skip the process step and still go on to the file removal
            // below.
            if(WellKnownExecutables.ContainsKey(productId))
            {
                foreach (string app in WellKnownExecutables[productId])
                {
                    HirezUtils.KillYouAndIMeanDead(app, HirezUtils.GetExecutingPath(), Logger);
                }
            }

            // Item1 of the product's tuple is the shortcut name and Item2 is the install folder
            // name; products missing from WellKnownProducts get no removal at all.
            if(Hirez.Patcher.PatcherEngine.WellKnownProducts.ContainsKey(productId))
            {
                //remove uninstall key
                try
                {
                    Hirez.Patcher.AppLibrary.RemoveUninstallEntry(productId);
                }
                catch (Exception ex)
                {
                    Logger.LogError(MODULE, "Error removing registry entry");
                    Logger.LogError(MODULE, ex.ToString());
                }

                //remove shortcut
                try
                {
                    HirezUtils.DeleteShortcut(HirezUtils.GetPublicDesktopDir(), Hirez.Patcher.PatcherEngine.WellKnownProducts[productId].Item1, Logger);
                }
                catch (Exception ex)
                {
                    Logger.LogError(MODULE, "Error removing desktop shortcut");
                    Logger.LogError(MODULE, ex.ToString());
                }

                //remove shortcut
                try
                {
                    HirezUtils.DeleteShortcut(HirezUtils.GetProgramsDir("Hi-Rez Studios"), Hirez.Patcher.PatcherEngine.WellKnownProducts[productId].Item1, Logger);
                }
                catch (Exception ex)
                {
                    Logger.LogError(MODULE, "Error removing programs shortcut");
                    Logger.LogError(MODULE, ex.ToString());
                }

                //Delete actual game files
                try
                {
                    string ProductFolder = InstalledAppRoot + "/" + Hirez.Patcher.PatcherEngine.WellKnownProducts[productId].Item2;
                    if(Directory.Exists(ProductFolder))
                    {
                        // Recursive delete of the product's whole install folder.
                        Directory.Delete(ProductFolder, true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(MODULE, "Error deleting game data");
                    Logger.LogError(MODULE, ex.ToString());
                }
            }
        }

        private void DoUninstall()
        {
            // The all-products value takes the long path; any other ID goes straight to the
            // single-product overload.
            if ( PatcherConstants.UNINSTALL_ALL == UninstallProductID )
            {
                Logger.LogInfo(MODULE, "Uninstalling all products");

                string CompleteUninstallCommand = null;
                try
                {
                    // The command is read before anything is removed, so a SecurityException stops
                    // the full uninstall with nothing deleted.
                    CompleteUninstallCommand = AppLibrary.GetCompleteUninstallEntry();
                }
                catch (SecurityException)
                {
                    Logger.LogError(MODULE, "Error running uninstaller without admin privledges");
                    return;
                }

                foreach (KeyValuePair<int, Tuple<string, string, string>> product in Hirez.Patcher.PatcherEngine.WellKnownProducts)
                {
                    DoUninstall(product.Key);
                }

                // Runs after every product's shortcuts have been deleted.
                HirezUtils.RefreshDesktop();

                //delete config file
                string ConfigFile = Path.Combine(Hirez.Utilities.HirezConfigSettings.GetAppDataPath("MiviTra"), "MiviTra.config");
                try
                {
                    File.Delete(ConfigFile);
                }
                catch (Exception ex)
                {
                    Logger.LogError(MODULE, "error deleting new config file");
                    Logger.LogError(MODULE, ex.ToString());
                }
                
                //remove state dir
                string StateDir     = Path.Combine(Hirez.Utilities.HirezConfigSettings.GetAppDataPath("MiviTra"), "state");
                try
                {
                    if (Directory.Exists(StateDir))
                    {
                        Directory.Delete(StateDir, true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(MODULE, "error deleting new state folder");
                    Logger.LogError(MODULE, ex.ToString());
                }

                string LogsDir      = Path.Combine(Hirez.Utilities.HirezConfigSettings.GetAppDataPath("MiviTra"), "log");
                try
                {
                    if (Directory.Exists(LogsDir))
                    {
                        Directory.Delete(LogsDir, true);
                    }
                }
                catch(Exception ex)
                {
                    Logger.LogError(MODULE, "error deleting new log folder");
                    Logger.LogError(MODULE, ex.ToString());
                }

                

                //remove folder shortcut/and folder
                try
                {
                    // Both deletes share one try, so an exception from the first skips the second.
                    HirezUtils.DeleteShortcut(HirezUtils.GetProgramsDir("Hi-Rez Studios"), "Hi-Rez Diagnostics and Support", Logger);
                    HirezUtils.DeleteShortcut(HirezUtils.GetPublicDesktopDir(), "Hi-Rez Diagnostics and Support", Logger);
                }
                catch(Exception ex)
                {
                    Logger.LogError(MODULE, "Error removing programs shortcut");
                    Logger.LogError(MODULE, ex.ToString());
                }

                ProcessStartInfo SetupInfo = new ProcessStartInfo();
                if (null != CompleteUninstallCommand)
                {
                    try
                    {
                        const string QUOTE = "\"";
                        if (CompleteUninstallCommand.StartsWith(QUOTE))
                        {
                            // For the command "a b.exe" /x, the closing quote followed by a space
                            // is at index 8, so IndexOfArguments is 10, the start of the
                            // arguments.
                            int IndexOfArguments = CompleteUninstallCommand.IndexOf(QUOTE + " ") + 2;
                            // This keeps characters 0 to 8, the quoted path with both quotes, and
                            // the checks below strip the quotes to give a b.exe.
                            SetupInfo.FileName = CompleteUninstallCommand.Substring(0, IndexOfArguments - 1);

                            if(SetupInfo.FileName.StartsWith(QUOTE))
                            {
                                SetupInfo.FileName = SetupInfo.FileName.Substring(1);
                            }

                            if(SetupInfo.FileName.EndsWith(QUOTE))
                            {
                                SetupInfo.FileName = SetupInfo.FileName.Substring(0, SetupInfo.FileName.Length - 1);
                            }


                            // Everything from IndexOfArguments to the end, "/x" in the example
                            // above.
                            SetupInfo.Arguments = CompleteUninstallCommand.Substring(IndexOfArguments, CompleteUninstallCommand.Length - IndexOfArguments);
                        }
                        // A command that does not start with a quote leaves FileName empty, so
                        // Process.Start throws and the catch below switches to the fallback.
                        Logger.LogInfo(MODULE, "Complete uninstall file=" + SetupInfo.FileName);
                        Logger.LogInfo(MODULE, "Complete uninstall args=" + SetupInfo.Arguments);

                        // Process.Start can return null when no new process is started; that also
                        // counts as failure.
                        if (null == Process.Start(SetupInfo))
                        {
                            CompleteUninstallCommand = null;
                        }
                    }
                    catch
                    {
                        CompleteUninstallCommand = null;
                    }
                }

                // Reached when no uninstall command was found or it could not be started.
                if (null == CompleteUninstallCommand)
                {
                    //Let the users manually uninstall
                    ProcessStartInfo ProgramsListInfo = new ProcessStartInfo();
                    // Opens the Control Panel list of installed programs.
                    ProgramsListInfo.FileName = "appwiz.cpl";
                    Process.Start(ProgramsListInfo);
                }
            }
            else
            {
                // A single product is removed with no shared config, state or log cleanup and no
                // external uninstaller.
                DoUninstall(UninstallProductID);
            }
        }
	}
}
