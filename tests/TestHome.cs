using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Hirez.Patcher;
using Hirez.Patcher.Data;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiviTra.Tests
{
    /// <summary>
    /// One test's data in a temp folder: the application-data, desktop and programs folders point
    /// into it, and the registry entries and environment it changed are put back afterwards.
    /// </summary>
    sealed class TestHome : IDisposable
    {
        public const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        public readonly string Root = Path.Combine(Path.GetTempPath(), "mivitra-test-" + Guid.NewGuid().ToString("N"));
        readonly Dictionary<string, string> SavedEnvironment = new Dictionary<string, string>();

        public string Config { get { return Path.Combine(Root, "config"); } }
        public string MiviTra { get { return Path.Combine(Config, "MiviTra"); } }
        public string InstallRoot { get { return Path.Combine(Root, "games"); } }
        public string PatchSource { get { return Path.Combine(Root, "patchsource"); } }
        public string Desktop { get { return Path.Combine(Root, "desktop"); } }
        public string Programs { get { return Path.Combine(Root, "data", "applications", "Hi-Rez Studios"); } }

        public TestHome()
        {
            SetEnvironment("XDG_CONFIG_HOME", Config);
            SetEnvironment("XDG_DATA_HOME", Path.Combine(Root, "data"));
            SetEnvironment("MONO_IOMAP", "all");
            Directory.CreateDirectory(Desktop);
            Directory.CreateDirectory(Programs);
            WriteFile("config/user-dirs.dirs", "XDG_DESKTOP_DIR=\"" + Desktop + "\"\n");
        }

        public void SetEnvironment(string name, string value)
        {
            if (!SavedEnvironment.ContainsKey(name))
            {
                SavedEnvironment[name] = Environment.GetEnvironmentVariable(name);
            }
            Environment.SetEnvironmentVariable(name, value);
        }

        /// <summary>
        /// Writes an appSettings file, made of key and value pairs.
        /// </summary>
        public string WriteConfig(string file, params string[] keysAndValues)
        {
            string settings = "";
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                settings += "<add key=\"" + keysAndValues[i] + "\" value=\"" + keysAndValues[i + 1] + "\" />";
            }
            return WriteFile(file, "<configuration><appSettings>" + settings + "</appSettings></configuration>");
        }

        public string WriteFile(string file, string text)
        {
            string path = Path.Combine(Root, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// MiviTra.config pointing at this home's install root and patch source.
        /// </summary>
        public void WriteMiviTraConfig()
        {
            WriteConfig("config/MiviTra/MiviTra.config", "InstallAppRoot", InstallRoot, "PatchSource", PatchSource);
        }

        /// <summary>
        /// MiviTra.config and a copy of the example patch source, stubs/patchsource.
        /// </summary>
        public void LayOutPatchSource()
        {
            WriteMiviTraConfig();
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/patchsource"), PatchSource);
        }

        /// <summary>
        /// Copies a folder with its files' modes.
        /// </summary>
        public static void Copy(string from, string to)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            Process.Start("cp", "-a \"" + from + "\" \"" + to + "\"").WaitForExit();
        }

        /// <summary>
        /// Saves the product's state, installed at the example's version.
        /// </summary>
        public SingleProductState WriteState(int productId, string name)
        {
            SingleProductState state = SingleProductState.LoadFromFile(productId, Path.Combine(MiviTra, "state"));
            state.TheProduct = new Product() { Id = productId, Name = name, Version = "1.2.0" };
            state.Save();
            return state;
        }

        public void SetRegistry(string entry, string name, string value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKey + entry))
            {
                key.SetValue(name, value);
            }
        }

        public static RegistryKey OpenEntry(string entry)
        {
            return Registry.LocalMachine.OpenSubKey(UninstallKey + entry);
        }

        public void Dispose()
        {
            foreach (string entry in new[] { "MiviTra", "MiviTra_13", "MiviTra_14" })
            {
                Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + entry, false);
            }
            foreach (KeyValuePair<string, string> saved in SavedEnvironment)
            {
                Environment.SetEnvironmentVariable(saved.Key, saved.Value);
            }
            Directory.Delete(Root, true);
        }

        /// <summary>
        /// Runs a program under Mono on this display and answers its first message box of that
        /// caption with Return, which takes the default button; returns its exit code.
        /// </summary>
        public static int RunAndPressReturn(string exe, string args, string caption)
        {
            using (Process child = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { UseShellExecute = false, RedirectStandardError = true }))
            using (Process search = Process.Start(new ProcessStartInfo("xdotool", "search --sync --name \"^" + caption + "$\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                Assert.True(search.WaitForExit(30000), "no window " + caption + (child.HasExited ? child.StandardError.ReadToEnd() : ""));
                string window = search.StandardOutput.ReadLine();
                Thread.Sleep(500);
                Process.Start("xdotool", "windowactivate --sync " + window).WaitForExit(5000);
                Process.Start("xdotool", "key --window " + window + " Return").WaitForExit(5000);
                Assert.True(child.WaitForExit(30000), exe + " did not end");
                return child.ExitCode;
            }
        }

        /// <summary>
        /// A program built beside the tests (xunit runs the tests from a shadow copy).
        /// </summary>
        public static string ProgramPath(string exe)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe);
        }
    }

    /// <summary>
    /// Clicks the named button (else the first) of each message box this thread shows, and keeps
    /// the boxes' texts.
    /// </summary>
    sealed class MessageBoxAnswerer : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        readonly HashSet<Form> Answered = new HashSet<Form>();
        readonly System.Windows.Forms.Timer Timer = new System.Windows.Forms.Timer() { Interval = 50 };

        public MessageBoxAnswerer(string button)
        {
            Timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    if (Answered.Add(box))
                    {
                        Texts.Add(string.Join("|", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                            .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box))));
                        List<Button> buttons = box.Controls.OfType<Button>().ToList();
                        (buttons.FirstOrDefault(b => b.Text == button) ?? buttons[0]).PerformClick();
                    }
                }
            };
            Timer.Start();
        }

        public void Dispose()
        {
            Timer.Dispose();
        }
    }
}
