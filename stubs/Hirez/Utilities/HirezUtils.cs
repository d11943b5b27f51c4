using System;
using System.Diagnostics;
using System.IO;
using Hirez.Logger;

namespace Hirez.Utilities
{
    public static class HirezUtils
    {
        private const string MODULE = "UTILS";

        /// <summary>
        /// The folder of the running program.
        /// </summary>
        public static string GetExecutingPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Ends every process of that executable's name and waits for each to be gone.
        /// </summary>
        public static void KillYouAndIMeanDead(string exe, string path, QLogger logger)
        {
            foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exe)))
            {
                try
                {
                    logger.LogInfo(MODULE, "Stopping " + exe + " (process " + process.Id + ") from " + path);
                    process.Kill();
                    process.WaitForExit(10000);
                }
                catch (Exception ex)
                {
                    logger.LogError(MODULE, "Could not stop " + exe + ": " + ex.Message);
                }
            }
        }

        public static void DeleteShortcut(string dir, string name, QLogger logger)
        {
            string shortcut = Path.Combine(dir, name + ".lnk");
            if (File.Exists(shortcut))
            {
                File.Delete(shortcut);
                logger.LogInfo(MODULE, "Deleted shortcut " + shortcut);
            }
        }

        public static string GetPublicDesktopDir()
        {
            return FolderOrFallback(Environment.SpecialFolder.CommonDesktopDirectory, Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        }

        public static string GetProgramsDir(string sub)
        {
            string applications = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "applications");
            return Path.Combine(FolderOrFallback(Environment.SpecialFolder.CommonPrograms, applications), sub);
        }

        /// <summary>
        /// Stand-in for the Windows shell's change notice that redraws the desktop: no shell here
        /// takes it, so it does nothing.
        /// </summary>
        public static void RefreshDesktop()
        {
        }

        /// <summary>
        /// Where the platform has no such folder (Mono answers ""), a real folder of the user's.
        /// </summary>
        private static string FolderOrFallback(Environment.SpecialFolder folder, string fallback)
        {
            string path = Environment.GetFolderPath(folder);
            return path.Length > 0 ? path : fallback;
        }
    }
}
