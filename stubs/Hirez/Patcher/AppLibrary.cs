using Microsoft.Win32;

namespace Hirez.Patcher
{
    /// <summary>
    /// The suite's and its products' entries in the Windows list of installed programs.
    /// </summary>
    public static class AppLibrary
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string SuiteEntry = "MiviTra";
        private const string ProductEntryPrefix = "MiviTra_";
        private const string UninstallString = "UninstallString";
        // The suite installer's own uninstall command, kept here while UninstallString runs the
        // diagnostic tool.
        private const string InstallerUninstallString = "InstallShieldUninstallString";

        /// <summary>
        /// Puts the suite installer's own uninstall command back into the suite's entry.
        /// </summary>
        public static void RestoreFinalUninstallEntryToInstallShield()
        {
            using (RegistryKey suite = Registry.LocalMachine.OpenSubKey(UninstallKey + "\\" + SuiteEntry, true))
            {
                object command = (null == suite) ? null : suite.GetValue(InstallerUninstallString);
                if (null != command)
                {
                    suite.SetValue(UninstallString, command);
                }
            }
        }

        public static void RemoveUninstallEntry(int productId)
        {
            using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(UninstallKey, true))
            {
                if (null != uninstall)
                {
                    uninstall.DeleteSubKeyTree(ProductEntryPrefix + productId, false);
                }
            }
        }

        /// <summary>
        /// The suite entry's uninstall command, null when there is none.
        /// </summary>
        public static string GetCompleteUninstallEntry()
        {
            using (RegistryKey suite = Registry.LocalMachine.OpenSubKey(UninstallKey + "\\" + SuiteEntry))
            {
                return (null == suite) ? null : suite.GetValue(UninstallString) as string;
            }
        }
    }
}
