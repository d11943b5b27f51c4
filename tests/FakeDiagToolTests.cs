/*
 * Exercises the FakeDiagTool uninstaller. Most tests build its form in-process with an answerer
 * that replies No to every message box, then check the prompt texts. The two Yes cases run the
 * built executable through TestHome.RunAndPressReturn and then check which folders, shortcuts and
 * registry entries are left. Every test works inside a TestHome that is disposed at its end.
 * InstalledHome supplies products 13 and 14 with game files, shortcuts and uninstall entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Hirez.Utilities;
using Xunit;

namespace MiviTra.Tests
{
    public class FakeDiagToolTests
    {
        /// <summary>
        /// Path of the built tool, used only by the tests that run it as its own process rather
        /// than building the form in-process.
        /// </summary>
        static readonly string Exe = TestHome.ProgramPath("FakeDiagTool.exe");

        /// <summary>
        /// Starts the tool as Program.Main does, answers its prompt No and returns the prompts' texts.
        /// </summary>
        static List<string> StartAnsweringNo(params string[] args)
        {
            // The answerer is set up before the form exists, so a prompt the form raises while it
            // is built or shown is answered No instead of blocking the test.
            using (MessageBoxAnswerer answerer = new MessageBoxAnswerer("No"))
            using (global::FakeDiagTool.FakeDiagTool tool = new global::FakeDiagTool.FakeDiagTool(args))
            {
                // Show must come before the checks, since a WinForms form reports Visible only
                // once it has been shown.
                tool.Show();
                Assert.Equal("Contoso Diagnostic Tool", tool.Text);
                Assert.True(tool.Visible);
                return answerer.Texts;
            }
        }

        /// <summary>
        /// Products 13 and 14 installed, with their shortcuts and uninstall entries.
        /// </summary>
        static TestHome InstalledHome()
        {
            TestHome home = new TestHome();
            home.WriteMiviTraConfig();
            // Each product gets one file, so its folder exists for the removal checks.
            foreach (string product in new[] { "Alice", "Bob" })
            {
                home.WriteFile("games/" + product + "/game.dat", "");
            }
            home.WriteFile("desktop/Alice Quest.lnk", "");
            home.WriteFile("desktop/Bob Expansion.lnk", "");
            // Only Alice gets a programs-menu shortcut, so its removal is the only one checked in
            // the Programs folder.
            File.WriteAllText(Path.Combine(home.Programs, "Alice Quest.lnk"), "");
            // The registry keys MiviTra_13 and MiviTra_14 tie the product ids to the names that
            // the shortcuts also use.
            home.SetRegistry("MiviTra_13", "DisplayName", "Alice Quest");
            home.SetRegistry("MiviTra_14", "DisplayName", "Bob Expansion");
            return home;
        }

        [Fact]
        public void NoSwitchShowsTheWindowWithoutAPrompt()
        {
            using (new TestHome())
            {
                // With no switch, the tool must show its window and raise no prompt at all.
                Assert.Empty(StartAnsweringNo());
            }
        }

        [Fact]
        public void EachRunLogsToTheTempFolder()
        {
            // Set one second early, so a log written within this same second still passes the >=
            // check.
            DateTime start = DateTime.Now.AddSeconds(-1);
            using (new TestHome())
            {
                StartAnsweringNo();
            }
            // Logs are matched by name in the shared temp folder, where older runs leave theirs
            // too, so only a log written since start proves that this run logged.
            Assert.Contains(Directory.GetFiles(Path.GetTempPath(), "HiPatchUninstall_*"), log => File.GetLastWriteTime(log) >= start);
        }

        [Fact]
        public void BadSwitchIsIgnored()
        {
            using (new TestHome())
            {
                // A non-numeric id must behave like no switch at all and raise no prompt.
                Assert.Empty(StartAnsweringNo("uninstall=abc"));
            }
        }

        [Fact]
        public void UninstallAnsweredNoRemovesNothing()
        {
            using (TestHome home = InstalledHome())
            {
                home.WriteState(13, "Alice Quest");
                // Assert.Single also requires that exactly one prompt was raised.
                Assert.Contains("Do you want to uninstall Alice Quest?", Assert.Single(StartAnsweringNo("uninstall=13")));
                // Answering No must leave the folder, the shortcut and the registry entry all in
                // place.
                Assert.True(Directory.Exists(Path.Combine(home.InstallRoot, "Alice")));
                Assert.True(File.Exists(Path.Combine(home.Desktop, "Alice Quest.lnk")));
                Assert.NotNull(TestHome.OpenEntry("MiviTra_13"));
            }
        }

        /// <summary>
        /// Without a current state, the prompt names the product only when the V5 state lists
        /// product 13; a V5 entry for 14, or no file, gives the generic prompt.
        /// </summary>
        [Theory]
        [InlineData("<Product><Id>13</Id><Name>Old Alice</Name></Product>", "Do you want to uninstall Old Alice?")]
        [InlineData("<Product><Id>14</Id><Name>Old Bob</Name></Product>", "Are you sure you want to uninstall the game")]
        [InlineData(null, "Are you sure you want to uninstall the game")]
        public void PromptWithoutCurrentStateTakesTheV5StateElseIsGeneric(string v5Product, string prompt)
        {
            using (TestHome home = new TestHome())
            {
                if (v5Product != null)
                {
                    // Written at the V5 service's state path in PatcherState's XML shape, with one
                    // Product element inside Products.
                    home.WriteFile("config/HiPatchService/state", "<PatcherState><Products>" + v5Product + "</Products></PatcherState>");
                }
                Assert.Contains(prompt, Assert.Single(StartAnsweringNo("uninstall=13")));
            }
        }

        /// <summary>
        /// Rows: a MiviTra config's InstallAppRoot is used, and so is a HiPatchService one; the
        /// value /g, like having no config, gives the folder beside the executable.
        /// </summary>
        [Theory]
        [InlineData("MiviTra", "/games/new", "/games/new")]
        [InlineData("HiPatchService", "/games/old", "/games/old")]
        [InlineData("MiviTra", "/g", null)]
        [InlineData(null, null, null)]
        public void InstallRootComesFromTheNewestConfigElseBesideTheExe(string service, string setting, string expected)
        {
            using (TestHome home = new TestHome())
            {
                if (service != null)
                {
                    home.WriteConfig("config/" + service + "/" + service + ".config", "InstallAppRoot", setting);
                }
                using (global::FakeDiagTool.FakeDiagTool tool = new global::FakeDiagTool.FakeDiagTool(new string[0]))
                {
                    // InstalledAppRoot is private, so it is read by reflection, and renaming the
                    // field breaks this test at run time rather than at compile time.
                    object root = typeof(global::FakeDiagTool.FakeDiagTool).GetField("InstalledAppRoot", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tool);
                    // The expected fallback is built with a literal backslash: the executable's
                    // folder, a backslash, then MiviTra, whatever the platform's separator.
                    Assert.Equal(expected ?? HirezUtils.GetExecutingPath() + "\\MiviTra", root);
                }
            }
        }

        [Fact]
        public void UninstallAnsweredYesRemovesOnlyThatProduct()
        {
            using (TestHome home = InstalledHome())
            {
                home.WriteState(13, "Alice Quest");
                // Runs the built tool as its own process, so the whole uninstall runs as it would
                // in use; the test expects 1 from RunAndPressReturn.
                Assert.Equal(1, TestHome.RunAndPressReturn(Exe, "uninstall=13", "Uninstall"));

                Assert.False(Directory.Exists(Path.Combine(home.InstallRoot, "Alice")));
                Assert.False(File.Exists(Path.Combine(home.Desktop, "Alice Quest.lnk")));
                Assert.False(File.Exists(Path.Combine(home.Programs, "Alice Quest.lnk")));
                Assert.Null(TestHome.OpenEntry("MiviTra_13"));
                // Bob's folder, shortcut and entry must survive, which shows the uninstall touched
                // only product 13.
                Assert.True(Directory.Exists(Path.Combine(home.InstallRoot, "Bob")));
                Assert.True(File.Exists(Path.Combine(home.Desktop, "Bob Expansion.lnk")));
                Assert.NotNull(TestHome.OpenEntry("MiviTra_14"));
            }
        }

        [Fact]
        public void UninstallAllRemovesEverythingThenRunsTheSuiteUninstaller()
        {
            using (TestHome home = InstalledHome())
            {
                home.WriteState(13, "Alice Quest");
                home.WriteFile("config/MiviTra/log/launcher.log", "");
                home.WriteFile("desktop/Hi-Rez Diagnostics and Support.lnk", "");
                // The suite uninstaller is a shell script whose path contains spaces. It writes
                // its arguments to ran.txt beside itself, which shows both that it ran and how its
                // command was split.
                string uninstaller = home.WriteFile("suite setup/un install.sh", "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/ran.txt\"\n");
                // The script is made executable before the run, and WaitForExit makes sure chmod
                // has finished first.
                System.Diagnostics.Process.Start("chmod", "+x \"" + uninstaller + "\"").WaitForExit();
                // UninstallString points at the tool itself, while InstallShieldUninstallString
                // holds the suite's quoted command.
                home.SetRegistry("MiviTra", "UninstallString", "FakeDiagTool.exe uninstall=all");
                home.SetRegistry("MiviTra", "InstallShieldUninstallString", "\"" + uninstaller + "\" /S --all");

                Assert.Equal(1, TestHome.RunAndPressReturn(Exe, "uninstall=all", "Uninstall"));

                Assert.False(Directory.Exists(Path.Combine(home.InstallRoot, "Alice")));
                Assert.False(Directory.Exists(Path.Combine(home.InstallRoot, "Bob")));
                Assert.Null(TestHome.OpenEntry("MiviTra_14"));
                Assert.False(File.Exists(Path.Combine(home.MiviTra, "MiviTra.config")));
                Assert.False(Directory.Exists(Path.Combine(home.MiviTra, "state")));
                Assert.False(Directory.Exists(Path.Combine(home.MiviTra, "log")));
                // After uninstall=all, the MiviTra entry stays, with its UninstallString replaced
                // by the InstallShield command.
                Assert.Equal("\"" + uninstaller + "\" /S --all", TestHome.OpenEntry("MiviTra").GetValue("UninstallString"));
                // Every desktop file must be gone, the diagnostics shortcut included.
                Assert.Empty(Directory.GetFiles(home.Desktop));
                string ran = Path.Combine(home.Root, "suite setup", "ran.txt");
                // The suite uninstaller may still be running when the tool returns, so the test
                // polls for ran.txt up to 50 times at 100 ms, about five seconds.
                for (int wait = 0; wait < 50 && !File.Exists(ran); wait++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                // Only /S --all arrives, so the quoted script path was taken as the program and
                // the rest as its arguments; echo adds the newline.
                Assert.Equal("/S --all\n", File.ReadAllText(ran));
            }
        }
    }
}
