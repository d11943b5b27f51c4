/*
 * Drives the LauncherV7 form through RunningLauncher, which the tests use to reach controls and
 * private fields by name, raise events, wait on conditions and read the recorded message-box
 * texts. Home lays out the example patch source and can install product 13 with a saved state
 * whose extras are -extra. The tests cover start-up, update progress and pausing, playing the 32-
 * or 64-bit build, options kept in the saved state, DLC, language choice, the tray, and Steam mode
 * with its countdown and mutex wait. They also cover failure paths. A started game is detected
 * through an Alice.exe.args file in the build folder, which GameArguments reads back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CustomControls;
using Hirez.Patcher;
using Xunit;

namespace MiviTra.Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// Switches for game 300 and product 13, which the saved state names Alice Quest.
        /// </summary>
        static readonly string[] Alice = { "game=300", "product=13" };

        /// <summary>
        /// The example patch source, with product 13 installed at its version when asked.
        /// </summary>
        static TestHome Home(bool installed)
        {
            TestHome home = new TestHome();
            home.LayOutPatchSource();
            if (installed)
            {
                // Installing copies the source's Alice folder into the install root, so the
                // installed files already match the source.
                TestHome.Copy(Path.Combine(home.PatchSource, "Alice"), Path.Combine(home.InstallRoot, "Alice"));
                // WriteState returns the state object, and saving it again stores -extra, which
                // later tests expect in the command-line box and in the game's arguments.
                SingleProductState state = home.WriteState(13, "Alice Quest");
                state.CommandLineExtras = "-extra";
                state.Save();
            }
            return home;
        }

        static SingleProductState SavedState(TestHome home)
        {
            // Reads the state file fresh from disk, so assertions see what the launcher saved
            // rather than an object it holds.
            return SingleProductState.LoadFromFile(13, Path.Combine(home.MiviTra, "state"));
        }

        static string GameArguments(string folder, string build)
        {
            // Trim drops surrounding whitespace such as a trailing newline, so comparisons see
            // only the argument string.
            return File.ReadAllText(Path.Combine(folder, build, "Alice.exe.args")).Trim();
        }

        [Fact]
        public void StartsWithTheProductAndTheEngineState()
        {
            using (TestHome home = Home(true))
            using (RunningLauncher launcher = new RunningLauncher(Alice))
            {
                Assert.True(launcher.Started());
                Assert.Equal("Alice Quest", launcher.Form.Text);
                Assert.Equal("1.2.0", launcher.Get<Label>("labGameVersion").Text);
                Assert.NotNull(launcher.Get<PictureBox>("pbBackground").Image);
                Assert.Equal("-extra", launcher.Get<TextBox>("tbCommandLine").Text);
                // The language box lists the languages by their own names, so the French file
                // shows as Français.
                Assert.Equal(new object[] { "English", "Français" }, launcher.Get<CustomLanguageBox>("ddlLanguage").Items);
                // Ready appears only after start-up work finishes, so the test waits for it rather
                // than asserting at once.
                Assert.True(launcher.WaitFor(() => launcher.Get<CustomProgressBar>("prgStatus").DisplayText == "Ready"));
            }
        }

        /// <summary>
        /// Row one lacks product=, and row two names product 99, which is unknown; each must raise
        /// a message box containing the given text.
        /// </summary>
        [Theory]
        [InlineData("game=300", "Bad command line")]
        [InlineData("game=300 product=99", "Internal error failed to start network engine")]
        public void BadCommandLineOrUnknownProductIsAnError(string args, string error)
        {
            using (new TestHome())
            using (RunningLauncher launcher = new RunningLauncher(args.Split(' ')))
            {
                Assert.True(launcher.WaitFor(() => launcher.Boxes.Texts.Count > 0));
                Assert.True(launcher.Boxes.Texts[0].Contains(error), launcher.Boxes.Texts[0]);
            }
        }

        [Fact]
        public void ABadCommandLineEndsTheLauncherAfterOneError()
        {
            using (new TestHome())
            {
                // Runs the launcher as its own process with game=300 only; the test expects 0 back
                // from RunAndPressReturn with the text Error.
                Assert.Equal(0, TestHome.RunAndPressReturn(TestHome.ProgramPath("LauncherV7.exe"), "game=300", "Error"));
            }
        }

        [Fact]
        public void UpdateShowsProgressAndTheButtonPausesAndResumesIt()
        {
            using (TestHome home = Home(false))
            using (RunningLauncher launcher = new RunningLauncher(Alice))
            {
                Button button = launcher.Get<Button>("btnPlayPauseResume");
                CustomProgressBar progress = launcher.Get<CustomProgressBar>("prgStatus");
                // A value strictly between 0 and 100 catches the update partway, so pausing can be
                // tested before it finishes.
                Assert.True(launcher.WaitFor(() => progress.Value > 0 && progress.Value < 100));
                Assert.StartsWith("Updating", progress.DisplayText);
                // While updating, the play button stays enabled to pause, showing an image and no
                // text.
                Assert.True(button.Enabled && button.Text == "" && button.BackgroundImage != null);

                button.PerformClick();
                // The value right after the click is the reference, and it must be unchanged after
                // the wait.
                int paused = progress.Value;
                // A condition that never holds makes WaitFor a fixed delay with limit 3.
                launcher.WaitFor(() => false, 3);
                Assert.Equal(paused, progress.Value);
                Assert.Equal("Paused", progress.DisplayText);

                // A second click resumes, and the update must then finish at the source's version
                // 1.2.0 with its files installed.
                button.PerformClick();
                Assert.True(launcher.Playable());
                Assert.Equal("1.2.0", launcher.Get<Label>("labGameVersion").Text);
                Assert.True(File.Exists(Path.Combine(home.InstallRoot, "Alice", "Content", "level4.dat")));
                // The up-to-date notice arrives as a message box, so it is searched for among the
                // recorded texts.
                Assert.True(launcher.WaitFor(() => launcher.Boxes.Texts.Any(text => text.Contains("Alice Quest is up to date"))));
            }
        }

        [Theory]
        [InlineData(true, "Win64")]
        [InlineData(false, "Win32")]
        public void PlayStartsTheGameWithTheDiscoveryCommandLineAndTheExtras(bool use64, string build)
        {
            using (TestHome home = Home(true))
            using (RunningLauncher launcher = new RunningLauncher(Alice))
            {
                // Play is clicked only after discovery, since the game's arguments start with the
                // discovery command line.
                Assert.True(launcher.WaitFor(() => launcher.Get<bool>("CompletedDiscovery")));
                // Use64 on the engine decides which build folder, Win64 or Win32, gets started.
                launcher.Engine.Use64 = use64;
                launcher.Get<Button>("btnPlayPauseResume").PerformClick();
                string folder = Path.Combine(home.InstallRoot, "Alice");
                Assert.True(launcher.WaitFor(() => File.Exists(Path.Combine(folder, build, "Alice.exe.args"))));
                // -region=local -nosplash comes from discovery and -extra from the saved state, in
                // that order.
                Assert.Equal("-region=local -nosplash -extra", GameArguments(folder, build));
            }
        }

        [Fact]
        public void PlayWithoutTheGameExecutableWarns()
        {
            using (TestHome home = Home(true))
            using (RunningLauncher launcher = new RunningLauncher(Alice))
            {
                // With the Win32 executable deleted, Play fails when the launcher starts that
                // build, and the warning is the last message box.
                File.Delete(Path.Combine(home.InstallRoot, "Alice", "Win32", "Alice.exe"));
                Assert.True(launcher.WaitFor(() => launcher.Get<bool>("CompletedDiscovery")));
                launcher.Get<Button>("btnPlayPauseResume").PerformClick();
                Assert.Contains("Failed to launch game", launcher.Boxes.Texts.Last());
            }
        }

        [Fact]
        public void ClosingTheOptionsSavesTheExtrasAndChecksForUpdates()
        {
            using (TestHome home = Home(true))
            using (RunningLauncher launcher = new RunningLauncher(Alice))
            {
                Assert.True(launcher.Playable());
                launcher.Get<Button>("btnSettings").PerformClick();
                Assert.True(launcher.Get<Panel>("pnlOptions").Visible);
                // The new extras are typed and the source's version raised to 1.3.0 before the
                // options close, so closing them has something to save and something to update.
                launcher.Get<TextBox>("tbCommandLine").Text = "-windowed";
                home.WriteConfig("patchsource/Alice.config", "Version", "1.3.0");

                launcher.Get<Button>("btnOptionsClose").PerformClick();
                Assert.False(launcher.Get<Panel>("pnlOptions").Visible);
                Assert.Equal("-windowed", SavedState(home).CommandLineExtras);
                // IsUpdating shows that closing the options checked for updates and found 1.3.0.
                Assert.True(launcher.Engine.IsUpdating);
            }
        }

        [Fact]
        public void SixtyFourBitAndTrayOptionsAreShownAgainAtTheNextStart()
        {
            using (TestHome home = Home(true))
            {
                using (RunningLauncher launcher = new RunningLauncher(Alice))
                {
                    Assert.True(launcher.Started());
                    // Each click toggles a box, and the state read after this launcher ends must
                    // hold both options.
                    launcher.Click("cb64Bit");
                    launcher.Click("cbIUseTray");
                }
                SingleProductState saved = SavedState(home);
                Assert.True(saved.Use64 && saved.MinimizeToTray);
                using (RunningLauncher launcher = new RunningLauncher(Alice))
                {
                    Assert.True(launcher.Started());
                    // The second launcher must show both options ticked, read from the saved
                    // state.
                    Assert.True(launcher.Get<CustomCheckBox>("cb64Bit").Checked && launcher.Get<CustomCheckBox>("cbIUseTray").Checked);
                }
            }
        }

        [Fact]
        public void DlcBoxesComeFromTheManifestAndSubscribeOrRemoveTheDlc()
        {
            using (TestHome home = Home(true))
            using (RunningLauncher launcher = new RunningLauncher(Alice))
            {
                Assert.True(launcher.Playable());
                launcher.Get<Button>("btnSettings").PerformClick();
                // The manifest lists one DLC, so only the first box is shown, labelled with that
                // product's name.
                CustomCheckBox dlc = launcher.Get<CustomCheckBox>("chkDLCOne");
                Assert.True(dlc.Visible);
                Assert.Equal("Bob Expansion", dlc.Text);
                Assert.False(launcher.Get<CustomCheckBox>("chkDLCTwo").Visible);

                // Ticking the box and closing the options installs Bob's expansion; the wait needs
                // both the file and a playable engine.
                launcher.Click("chkDLCOne");
                launcher.Get<Button>("btnOptionsClose").PerformClick();
                string bob = Path.Combine(home.InstallRoot, "Bob", "Content", "expansion.dat");
                Assert.True(launcher.WaitFor(() => File.Exists(bob) && launcher.Engine.IsPlayable));
                Assert.True(dlc.Checked);

                // Unticking removes Bob's folder and empties the saved DLC list, both checked at
                // once without waiting.
                launcher.Click("chkDLCOne");
                Assert.False(dlc.Checked);
                Assert.False(Directory.Exists(Path.Combine(home.InstallRoot, "Bob")));
                Assert.Empty(SavedState(home).SubscribedDLC);
            }
        }

        [Fact]
        public void PickingALanguageInTheBoxTranslatesAndIsKept()
        {
            using (TestHome home = Home(true))
            using (RunningLauncher launcher = new RunningLauncher(Alice))
            {
                Assert.True(launcher.Started());
                // The box's height serves as one row, and the release point is two rows plus 5
                // pixels below the press, which the test expects to select Français.
                int row = launcher.Get<CustomLanguageBox>("ddlLanguage").Height;
                launcher.Raise("ddlLanguage", "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                launcher.Raise("ddlLanguage", "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, row * 2 + 5, 0));

                Assert.Equal("Français", launcher.Get<CustomLanguageBox>("ddlLanguage").SelectedItem);
                // A French label on the 64-bit box proves the texts were translated, while the
                // saved state keeps the English name French.
                Assert.Equal("Client 64 bits", launcher.Get<CustomCheckBox>("cb64Bit").Text);
                Assert.Equal("French", SavedState(home).Language);
            }
        }

        [Fact]
        public void MinimizeGoesToTheTrayAndATrayClickRestores()
        {
            using (new TestHome())
            using (RunningLauncher launcher = new RunningLauncher(Alice))
            {
                Assert.True(launcher.Started());
                launcher.Get<Button>("btnMinimize").PerformClick();
                Assert.True(launcher.WaitFor(() => !launcher.Form.Visible));
                Assert.True(launcher.Get<NotifyIcon>("trayIcon").Visible);

                // trayIcon_Click is private, so it is invoked by reflection with a null sender.
                typeof(LauncherV7.LauncherV7).GetMethod("trayIcon_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(launcher.Form, new object[] { null, EventArgs.Empty });
                Assert.True(launcher.WaitFor(() => launcher.Form.Visible && launcher.Form.WindowState == FormWindowState.Normal));
            }
        }

        [Fact]
        public void CloseWhileUpdatingWithTrayWaitsInTheTrayAndEndsWhenDone()
        {
            using (TestHome home = Home(false))
            {
                SingleProductState state = home.WriteState(13, "Alice Quest");
                // Minimize-to-tray is saved on, and the saved version is blanked, so the product
                // is not at 1.2.0 and start-up updates it.
                state.MinimizeToTray = true;
                state.TheProduct.Version = "";
                state.Save();
                using (RunningLauncher launcher = new RunningLauncher(Alice))
                {
                    Assert.True(launcher.Started() && launcher.WaitFor(() => launcher.Engine.IsUpdating));
                    // Closing mid-update in tray mode hides the form instead of ending it, and the
                    // update keeps going.
                    launcher.Get<Button>("btnClose").PerformClick();
                    Assert.True(launcher.WaitFor(() => !launcher.Form.Visible));
                    Assert.True(launcher.Engine.IsTrayMode && launcher.Engine.IsUpdating);
                    // A close that cannot ask while the launcher is in the tray keeps it there.
                    launcher.Form.Close();
                    Assert.True(launcher.Get<NotifyIcon>("trayIcon").Visible);
                    // The form disposes itself only once the update ends; the tray icon is then
                    // hidden and the saved version is the source's 1.2.0.
                    Assert.True(launcher.WaitFor(() => launcher.Form.IsDisposed));
                    Assert.False(launcher.Get<NotifyIcon>("trayIcon").Visible);
                    Assert.Equal("1.2.0", SavedState(home).TheProduct.Version);
                }
            }
        }

        /// <summary>
        /// A Steam folder with the game's 64-bit placeholder and its JSON settings.
        /// </summary>
        static string SteamFolder(TestHome home)
        {
            // The Steam folder gets the game files and a settings file with version 7.0, Use64 on
            // and -steam extras, so Steam mode's values differ from the patch source's.
            string steam = Path.Combine(home.Root, "steam");
            TestHome.Copy(Path.Combine(home.PatchSource, "Alice"), steam);
            home.WriteFile("steam/LauncherSettings.json", "{ \"Version\": \"7.0\", \"Use64\": true, \"CommandLineExtras\": \"-steam\" }");
            return steam;
        }

        [Fact]
        public void SteamModeCountsDownThenPlaysAndKeepsTheDiscoveryLanguages()
        {
            using (TestHome home = Home(false))
            {
                string steam = SteamFolder(home);
                using (RunningLauncher launcher = new RunningLauncher("game=300", "product=13", "steam", "stdir=" + steam))
                {
                    Assert.True(launcher.Started());
                    // In Steam mode the play button shows a countdown from 5 and then starts the
                    // game without a click.
                    Assert.Equal("5", launcher.Get<Button>("btnPlayPauseResume").Text);
                    Assert.Equal("7.0", launcher.Get<Label>("labGameVersion").Text);
                    // The Win64 build starts because the JSON settings have Use64 true.
                    Assert.True(launcher.WaitFor(() => File.Exists(Path.Combine(steam, "Win64", "Alice.exe.args"))));
                    // The extras come from the JSON settings, not from the saved state.
                    Assert.Equal("-region=local -nosplash -steam", GameArguments(steam, "Win64"));
                    // French appearing in the settings file shows that discovery's languages were
                    // written there.
                    Assert.Contains("\"French\"", File.ReadAllText(Path.Combine(steam, "LauncherSettings.json")));
                }
            }
        }

        [Fact]
        public void AClickStopsTheSteamCountdown()
        {
            using (TestHome home = Home(false))
            using (RunningLauncher launcher = new RunningLauncher("game=300", "product=13", "steam", "stdir=" + SteamFolder(home)))
            {
                Assert.True(launcher.Started());
                // A press on the language box stops the auto-launch timer and zeroes the count.
                launcher.Raise("ddlLanguage", "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.False(launcher.Get<Timer>("AutoLaunchTimer").Enabled);
                Assert.Equal(0, launcher.Get<int>("AutoLaunchCountDown"));
            }
        }

        /// <summary>
        /// The launcher before it, on another thread here, holds the product's mutex and lets it go
        /// within the launcher's wait.
        /// </summary>
        [Fact]
        public void SteamModeStartsWhenTheLauncherBeforeEndsWithinTheWait()
        {
            using (TestHome home = Home(false))
            using (System.Threading.ManualResetEvent held = new System.Threading.ManualResetEvent(false))
            {
                // The thread takes the LauncherV7_P13 mutex and signals only once it holds it, so
                // the launcher surely finds it taken; it lets go after two seconds.
                new System.Threading.Thread(() =>
                {
                    using (System.Threading.Mutex mutex = new System.Threading.Mutex(true, "LauncherV7_P13"))
                    {
                        held.Set();
                        System.Threading.Thread.Sleep(2000);
                        mutex.ReleaseMutex();
                    }
                }).Start();
                held.WaitOne();
                using (RunningLauncher launcher = new RunningLauncher("game=300", "product=13", "steam", "stdir=" + SteamFolder(home)))
                {
                    Assert.True(launcher.Started());
                    // No message box, together with WeOwnMutex true, shows the launcher waited and
                    // then got the mutex.
                    Assert.Empty(launcher.Boxes.Texts);
                    Assert.True(launcher.Get<bool>("WeOwnMutex"));
                }
            }
        }

        [Fact]
        public void EngineWarningsAreShownAndAnUnplayableProductKeepsLoading()
        {
            // With game 700 and product 10 the patch server is not reached: the launcher warns,
            // keeps the button disabled at Loading... and hides the game name.
            using (new TestHome())
            using (RunningLauncher launcher = new RunningLauncher("game=700", "product=10"))
            {
                Assert.True(launcher.WaitFor(() => launcher.Boxes.Texts.Count > 0));
                Assert.Contains("Could not reach the patch server", launcher.Boxes.Texts[0]);
                Button button = launcher.Get<Button>("btnPlayPauseResume");
                Assert.True(button.Text == "Loading..." && !button.Enabled);
                Assert.False(launcher.Get<Label>("lblGameName").Visible);
            }
        }

        [Fact]
        public void AFailedUpdateIsFatalAndClosesTheLauncher()
        {
            using (TestHome home = Home(false))
            {
                using (RunningLauncher launcher = new RunningLauncher(Alice))
                {
                    Assert.True(launcher.Started() && launcher.Engine.IsUpdating);
                    // Deleting the source folder mid-update makes the update fail, and the form
                    // must then dispose itself.
                    Directory.Delete(Path.Combine(home.PatchSource, "Alice"), true);
                    // The recorded texts are the failure message, so a timeout shows what the
                    // launcher said.
                    Assert.True(launcher.WaitFor(() => launcher.Form.IsDisposed), string.Join(";", launcher.Boxes.Texts));
                    Assert.Contains("The update failed", launcher.Boxes.Texts.Last());
                }
            }
        }

        [Fact]
        public void DirPermissionsAndRestartCountAreLogged()
        {
            using (TestHome home = new TestHome())
            {
                using (RunningLauncher launcher = new RunningLauncher("game=300", "product=13", "dirpermissions", "rscount=2"))
                {
                    Assert.True(launcher.Started());
                }
                // Both switches are checked only through the single log file in the MiviTra log
                // folder.
                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(home.MiviTra, "log")).Single());
                Assert.Contains("This launcher has been restarted for admin 2 times", log);
                Assert.Contains("everyone full control", log);
            }
        }

        [Fact]
        public void ARunningGameMinimizesTheLauncherAndClosesItLater()
        {
            using (TestHome home = Home(true))
            {
                // A copy of /bin/sleep named Alice.exe runs for 30 seconds, so a process with the
                // game's name is running when the launcher starts.
                string game = Path.Combine(home.Root, "Alice.exe");
                File.Copy("/bin/sleep", game);
                Process.Start("chmod", "+x " + game).WaitForExit();
                using (Process running = Process.Start(new ProcessStartInfo(game, "30") { UseShellExecute = false }))
                using (RunningLauncher launcher = new RunningLauncher(Alice))
                {
                    Assert.True(launcher.WaitFor(() => launcher.Form.WindowState == FormWindowState.Minimized));
                    // With the game running, the launcher minimizes and sets its own close 25 to
                    // 30 seconds ahead.
                    Assert.InRange(launcher.Get<DateTime>("TimeToClose"), DateTime.Now.AddSeconds(25), DateTime.Now.AddSeconds(30));
                    // Killed so the sleeping process does not outlive the test.
                    running.Kill();
                }
            }
        }
    }
}
