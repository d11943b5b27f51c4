using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using CustomControls;
using Hirez.Patcher;
using LauncherV7.Properties;

namespace LauncherV7
{
    public class LauncherV7 : Form
    {

        //Mouse Down Properties
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();
        //End Mouse down properties

        //Command line properties
        int GameID;
        int ProductID;
        bool InitComplete;
        string ProductName { get { return Text; } } //We have the product name as a property so we can always say the right thing

        bool UpdateDirPermissions;
        int RestartCount;

        //******************************************
        Hirez.Patcher.PatcherEngine Engine;
        SteamEngine SteamEngine;

        System.Windows.Forms.Timer TimerForEngine = new System.Windows.Forms.Timer();
        bool LastRunningState;

        //Make sure only one copy of launcher is running at a time
        System.Threading.Mutex SingleLauncherMutex;
        bool WeOwnMutex;

        //Print traces and shutdown normally
        bool InitializationFinished;

        //Make sure we don't already have completed Discovery
        bool CompletedDiscovery;
        bool SteamBypassMode;
        string SteamFolder = null;


        // Set up the timer used for the auto-launch function.
        System.Windows.Forms.Timer AutoLaunchTimer = new System.Windows.Forms.Timer();

        // Set up the count down value for auto launching
        static int AutoLaunchCountDown;

        //Close the launcher only after a reasonable period that we can't have been updating for
        DateTime TimeToClose = DateTime.MaxValue; //Infinity is a reasonable max :)

        public static LauncherV7 GlobalLauncher;
        //******************************************
        #region auto generated
        private System.ComponentModel.IContainer components;
        private Button btnPlayPauseResume;
        private CustomControls.CustomCheckBox cb64Bit;
        private CustomControls.CustomCheckBox cbIUseTray;
        private CustomControls.CustomLanguageBox ddlLanguage;
        private Label labLauncherVersion;
        private PictureBox pbBackground;
        private CustomTextBox tbCommandLine;
        private Label lblCommandLineExtras;
        private NotifyIcon trayIcon;
        private Button btnSettings;
        private Label labGameVersion;
        private CustomProgressBar prgStatus;
        private Panel pnlOptions;
        private Button btnOptionsClose;
        private Label lblOptions;
        private Panel pnlCover;
        private CustomCheckBox chkDLCThree;
        private CustomCheckBox chkDLCTwo;
        private CustomCheckBox chkDLCOne;
        private Button btnClose;
        private Button btnMinimize;
        private Label lblOptionsDivider;
        private Label lblGameName;
        private Label lblTestClient;

        #endregion

        public LauncherV7(string[] args)
        {
            InitializeComponent();

            DoStartup(args);
            GlobalLauncher = this;

            InitUI();
            SkinUI();
        }

        private void InitUI()
        {
            //Game Version
            Point labGameVersionPoint = this.PointToScreen(labGameVersion.Location);
            labGameVersionPoint = pbBackground.PointToClient(labGameVersionPoint);
            labGameVersion.Parent = pbBackground;
            labGameVersion.Location = labGameVersionPoint;
            labGameVersion.BackColor = Color.Transparent;
            labGameVersion.ForeColor = Color.FromArgb(128, 255, 255, 255);

            //Game Name
            Point lblGameNamePoint = this.PointToScreen(lblGameName.Location);
            lblGameNamePoint = pbBackground.PointToClient(lblGameNamePoint);
            lblGameName.Parent = pbBackground;
            lblGameName.Location = lblGameNamePoint;
            lblGameName.BackColor = Color.Transparent;
            lblGameName.ForeColor = Color.FromArgb(128, 255, 255, 255);

            //Settings Button
            Point btnSettingsPoint = this.PointToScreen(btnSettings.Location);
            btnSettingsPoint = pbBackground.PointToClient(btnSettingsPoint);
            btnSettings.Parent = pbBackground;
            btnSettings.Location = btnSettingsPoint;
            btnSettings.BackColor = Color.Transparent;
            btnSettings.FlatAppearance.MouseOverBackColor = Color.Transparent;
            btnSettings.FlatAppearance.MouseDownBackColor = Color.Transparent;
            btnSettings.BackgroundImage = Resources.GearTrans;
            btnSettings.BackgroundImageLayout = ImageLayout.Stretch;
            btnSettings.MouseEnter += new EventHandler(this.btnSettings_MouseEnter);
            btnSettings.MouseLeave += new EventHandler(this.btnSettings_MouseLeave);

            //Close Button
            Point btnClosePoint = this.PointToScreen(btnClose.Location);
            btnClosePoint = pbBackground.PointToClient(btnClosePoint);
            btnClose.Parent = pbBackground;
            btnClose.Location = btnClosePoint;
            btnClose.BackColor = Color.Transparent;
            btnClose.FlatAppearance.MouseOverBackColor = Color.Transparent;
            btnClose.FlatAppearance.MouseDownBackColor = Color.Transparent;
            btnClose.BackgroundImage = Resources.XTrans;
            btnClose.BackgroundImageLayout = ImageLayout.Stretch;
            btnClose.MouseEnter += new EventHandler(this.btnClose_MouseEnter);
            btnClose.MouseLeave += new EventHandler(this.btnClose_MouseLeave);

            //Minimize Button
            Point btnMinimizePoint = this.PointToScreen(btnMinimize.Location);
            btnMinimizePoint = pbBackground.PointToClient(btnMinimizePoint);
            btnMinimize.Parent = pbBackground;
            btnMinimize.Location = btnMinimizePoint;
            btnMinimize.BackColor = Color.Transparent;
            btnMinimize.FlatAppearance.MouseOverBackColor = Color.Transparent;
            btnMinimize.FlatAppearance.MouseDownBackColor = Color.Transparent;
            btnMinimize.BackgroundImage = Resources.MinTrans;
            btnMinimize.BackgroundImageLayout = ImageLayout.Stretch;
            btnMinimize.MouseEnter += new EventHandler(this.btnMinimize_MouseEnter);
            btnMinimize.MouseLeave += new EventHandler(this.btnMinimize_MouseLeave);

            //Language Drop Down
            Point ddlLanguagePoint = this.PointToScreen(ddlLanguage.Location);
            ddlLanguagePoint = pbBackground.PointToClient(ddlLanguagePoint);
            ddlLanguage.Parent = pbBackground;
            ddlLanguage.Location = ddlLanguagePoint;

            //Progress Bar
            Point prgStatusPoint = this.PointToScreen(prgStatus.Location);
            prgStatusPoint = pbBackground.PointToClient(prgStatusPoint);
            prgStatus.Parent = pbBackground;
            prgStatus.Location = prgStatusPoint;
            prgStatus.FillColor = Color.FromArgb(196, 157, 4);
            prgStatus.InsideColor = Color.FromArgb(28, 26, 23);
            prgStatus.BorderColor = Color.FromArgb(83, 69, 2);
            prgStatus.BackColor = Color.Transparent;

            prgStatus.Minimum = 0;
            prgStatus.Maximum = 100;

            //Play Button
            Point btnPlayPauseResumePoint = this.PointToScreen(btnPlayPauseResume.Location);
            btnPlayPauseResumePoint = pbBackground.PointToClient(btnPlayPauseResumePoint);
            btnPlayPauseResume.Parent = pbBackground;
            btnPlayPauseResume.Location = btnPlayPauseResumePoint;

            // Options Close Button
            btnOptionsClose.BackColor = Color.Transparent;
            btnOptionsClose.FlatAppearance.MouseOverBackColor = Color.Transparent;
            btnOptionsClose.FlatAppearance.MouseDownBackColor = Color.Transparent;
            btnOptionsClose.BackgroundImage = Resources.XTrans;
            btnOptionsClose.BackgroundImageLayout = ImageLayout.Stretch;
            btnOptionsClose.MouseEnter += new EventHandler(this.btnOptionsClose_MouseEnter);
            btnOptionsClose.MouseLeave += new EventHandler(this.btnOptionsClose_MouseLeave);

            //Options Menu
            pnlOptions.BackColor = Color.FromArgb(0, 1, 25);
            pnlOptions.ForeColor = Color.FromArgb(255, 255, 255);
            btnPlayPauseResume.BackColor = Color.FromArgb(245, 199, 15);
            tbCommandLine.BackColor = Color.Black;
            tbCommandLine.ForeColor = Color.FromArgb(153, 153, 153);

            //Cover
            Point pnlCoverPoint = this.PointToScreen(pnlCover.Location);
            pnlCoverPoint = pbBackground.PointToClient(pnlCoverPoint);
            pnlCover.Parent = pbBackground;
            pnlCover.Location = pnlCoverPoint;
            pnlCover.BackColor = Color.FromArgb(128, 0, 0, 0);
            pnlCover.Visible = false;

            //Options Divider
            lblOptionsDivider.BackColor = Color.FromArgb(112, 112, 112);

            //Text
            labLauncherVersion.BackColor = Color.Transparent;
            labLauncherVersion.ForeColor = Color.FromArgb(112, 112, 112);
            lblCommandLineExtras.ForeColor = Color.FromArgb(130, 130, 130);

            //Check Boxes
            cbIUseTray.UnCheckColor = Color.Black;
            cb64Bit.UnCheckColor = Color.Black;
            chkDLCOne.UnCheckColor = Color.Black;
            chkDLCTwo.UnCheckColor = Color.Black;
            chkDLCThree.UnCheckColor = Color.Black;
            cbIUseTray.CheckColor = Color.White;
            cb64Bit.CheckColor = Color.White;
            chkDLCOne.CheckColor = Color.White;
            chkDLCTwo.CheckColor = Color.White;
            chkDLCThree.CheckColor = Color.White;
            cbIUseTray.BorderColor = Color.FromArgb(112, 112, 112);
            cb64Bit.BorderColor = Color.FromArgb(112, 112, 112);
            chkDLCOne.BorderColor = Color.FromArgb(112, 112, 112);
            chkDLCTwo.BorderColor = Color.FromArgb(112, 112, 112);
            chkDLCThree.BorderColor = Color.FromArgb(112, 112, 112);

            //Form
            this.pbBackground.MouseDown += new MouseEventHandler(LauncherV7_MouseDown);

        }
        /// <summary>
        /// Apply skin (assets) depending on the game
        /// </summary>
        public void SkinUI()
        {
            switch (this.GameID)
            {
                case 300:
                    this.pbBackground.Image = Properties.Resources.SmiteBg;
                    this.Icon = Properties.Resources.Icon300;
                    this.trayIcon.Icon = Properties.Resources.Icon300;
                    break;
                case 400:
                    this.pbBackground.Image = Properties.Resources.PaladinsBg;
                    this.Icon = Properties.Resources.Icon400;
                    this.trayIcon.Icon = Properties.Resources.Icon400;
                    break;
                case 500:
                    this.pbBackground.Image = Properties.Resources.HirezBg;
                    this.Icon = Properties.Resources.Icon500;
                    this.trayIcon.Icon = Properties.Resources.Icon500;
                    break;
                case 700:
                    this.pbBackground.Image = Properties.Resources.HirezBg;
                    this.Icon = Properties.Resources.Icon700;
                    this.trayIcon.Icon = Properties.Resources.Icon700;
                    break;
                default:
                    this.pbBackground.Image = Properties.Resources.HirezBg;
                    this.Icon = Properties.Resources.HiRezIcon;
                    this.trayIcon.Icon = Properties.Resources.HiRezIcon;
                    break;
            }

            if (this.IsLive())
            {
                this.lblGameName.Visible = false;
            }
        }
        /// <summary>
        /// Translate UI elements
        /// </summary>
        public void TranslateUI()
        {
            if (this.Engine != null && this.Engine.Translate != null)
            {
                // Translate Default Elements
                this.lblOptions.Text = this.Engine.Translate["OPTIONS"];
                this.lblCommandLineExtras.Text = this.Engine.Translate["Command Line Extras:"];
                this.cb64Bit.Text = this.Engine.Translate["Use 64-Bit Client"];
                this.cbIUseTray.Text = this.Engine.Translate["Minimize To Tray"];
                this.ddlLanguage.DisplayText = this.Engine.Translate["Language"];

                //Adding the extra lines here.  These are for me.
                if (!this.SteamBypassMode)
                {
                    try
                    {
                        int count = 0;
                        foreach (var kvp in GetEngine().DLCNames)
                        {
                            CustomCheckBox chk = chkDLCOne;
                            if (count == 1) chk = chkDLCTwo;
                            else if (count == 2) chk = chkDLCThree;
                            chk.Text = Engine.Translate[kvp.Value];
                            chk.Tag = kvp.Key;
                            chk.Visible = true;
                            chk.Checked = GetEngine().DLCIsInstalled(kvp.Key);
                            ++count;
                        }
                    }
                    catch (Exception e)
                    {
                        Log("Exception setting up DLC: " + e.ToString());

                    }
                }

            }
        }
        public PatcherEngine GetEngine()
        {
            return Engine;
        }

        void btnSettings_MouseLeave(object sender, EventArgs e)
        {
            this.btnSettings.BackgroundImage = Resources.GearTrans;
        }
        void btnSettings_MouseEnter(object sender, EventArgs e)
        {
            this.btnSettings.BackgroundImage = Resources.GearWhite;
        }

        void btnOptionsClose_MouseLeave(object sender, EventArgs e)
        {
            this.btnOptionsClose.BackgroundImage = Resources.XTrans;
        }
        void btnOptionsClose_MouseEnter(object sender, EventArgs e)
        {
            this.btnOptionsClose.BackgroundImage = Resources.XWhite;
        }

        void btnClose_MouseLeave(object sender, EventArgs e)
        {
            this.btnClose.BackgroundImage = Resources.XTrans;
        }
        void btnClose_MouseEnter(object sender, EventArgs e)
        {
            this.btnClose.BackgroundImage = Resources.XWhite;
        }

        void btnMinimize_MouseLeave(object sender, EventArgs e)
        {
            this.btnMinimize.BackgroundImage = Resources.MinTrans;
        }
        void btnMinimize_MouseEnter(object sender, EventArgs e)
        {
            this.btnMinimize.BackgroundImage = Resources.MinWhite;
        }
        private void tDeferStart_Tick(object sender, EventArgs e)
        {
            ((System.Windows.Forms.Timer)sender).Enabled = false;
            FinishStartup();
        }
        /// <summary>
        /// Init the properties before displaying the engine
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private void DoStartup(string[] args)
        {
            Text = ""; //Must have for ShowInTaskbar to work apparently
            ParseCommandLine(args);

            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Tick += new EventHandler(tDeferStart_Tick);
            t.Interval = 25;
            t.Enabled = true;

            this.pnlOptions.Hide();
        }
        /// <summary>
        /// Ensure we are running only one launcher
        /// </summary>
        void EnsureSingleLauncher()
        {
            string mutexname = "LauncherV7_P" + ProductID;

            //Please the hiccups
            System.Threading.Thread.Sleep(1000);

            SingleLauncherMutex = new System.Threading.Mutex(true, mutexname, out WeOwnMutex);

            //Never got runtime exceptions until put in mutex abandon.  The wait is to deal with auto-launch during restart
            if (!WeOwnMutex)
            {
                bool BecameOwner = false;
                try
                {
                    BecameOwner = SingleLauncherMutex.WaitOne(5000);
                }
                catch (AbandonedMutexException)
                {
                    BecameOwner = true;
                }
                catch (Exception e)
                {
                    Log("wait exception" + e.ToString());
                    BecameOwner = true;
                }
                WeOwnMutex = BecameOwner;
                if (BecameOwner == false)
                {
                    string productDescription;
                    if (!this.SteamBypassMode)
                        productDescription = Engine.ProductName;
                    else
                        productDescription = this.SteamEngine.ProductName;
                    Text = productDescription;
                    ShowError("Error another instance of the [PRODUCT_DESCRIPTION] Launcher is already running");
                    Application.Exit();
                }
            }

        }

        /// <summary>
        /// Check for Engine and display the relevant exception if there is an error
        /// </summary>
        /// <returns></returns>
        private bool ShowEngineErrorIfAvailable()
        {
            return false;
        }

        /// <summary>
        /// Finish the startup and init the engine
        /// </summary>
        private void FinishStartup()
        {
            //Verify basic running params
            if (ProductID == 0 || GameID == 0)
            {
                ShowError("Bad command line");
                Application.Exit();
                return;
            }

            if (!SteamBypassMode)
            {
                Engine = new PatcherEngine();
                Engine.RestartCount = RestartCount; //Pass this to the engine before doing anything else
                EngineStartup();
            }
            else
            {
                SteamEngine = new SteamEngine();
                Engine = new PatcherEngine();
                Engine.RestartCount = RestartCount;
                SteamEngine.RestartCount = RestartCount;
                SteamEngineStartup();
            }

            InitComplete = true;
            TimerForEngine.Interval = 1000;
            TimerForEngine.Tick += new System.EventHandler(this.TimerForEngine_Tick);
            TimerForEngine.Enabled = true;
            trayIcon.Visible = false;
            this.InitializationFinished = true;
        }


        /// <summary>
        /// Init Direct Engine.
        /// </summary>

        private void EngineStartup()
        {
            if (!Engine.Init(GameID, ProductID, SteamBypassMode, null))
            {
                ShowError("Internal error failed to start network engine");
                Application.Exit();
            }

            EnsureSingleLauncher();
            Log("UI Open");
            if (RestartCount > 0) Log("This launcher has been restarted for admin " + RestartCount + " times");

            if (UpdateDirPermissions)
                Engine.GrantEveryoneDirPermissions();

            if (!Engine.OneTimeCompatibleMachineChecks() && ShowEngineErrorIfAvailable())
                Application.Exit();

            TellEngineWeAreNotMinimized();
            Engine.LookForDirectInstalledProduct();

            Engine.AsyncConnectToServer();

            Text = Engine.ProductName;
            this.lblGameName.Text = Engine.ProductName;
            labGameVersion.Text = Engine.ProductVersion;
            labLauncherVersion.Text = Engine.LauncherVersion;
            this.cb64Bit.Checked = Engine.Use64;
            this.cbIUseTray.Checked = Engine.MinimizeToTray;
            tbCommandLine.Text = Engine.CommandLineExtras;
            prgStatus.DisplayText = Engine.Status;
            prgStatus.Value = Engine.PercentCompleted;

            //Setup Languages
            List<string> nativelangs = Engine.SupportedLanguages;
            ddlLanguage.Items.Clear();
            foreach (string nativelang in nativelangs)
            {
                string displaylang = Engine.Translate.GetTranslatedLanguageName(nativelang);
                ddlLanguage.Items.Add(displaylang);
            }

            string lang = this.SteamBypassMode ? this.SteamEngine.Language : Engine.Language;
            string displaytext = Engine.Translate.GetTranslatedLanguageName(lang);
            for (int i = 0; i < ddlLanguage.Items.Count; ++i)
            {
                if (ddlLanguage.Items[i].ToString() == displaytext)
                {
                    ddlLanguage.SelectedIndex = i;
                }
            }
            ddlLanguage.DisplayText = Engine.Translate["Language"];

            //Adding the extra lines here.  These are for me.
            try
            {
                int count = 0;
                foreach (var kvp in GetEngine().DLCNames)
                {
                    CustomCheckBox chk = chkDLCOne;
                    string name = kvp.Value;

                    if (this.Engine != null && this.Engine.Translate != null)
                    {
                        name = Engine.Translate[kvp.Value];
                    }

                    if (count == 1) chk = chkDLCTwo;
                    else if (count == 2) chk = chkDLCThree;
                    chk.Text = name;
                    chk.Tag = kvp.Key;
                    chk.Visible = true;
                    chk.Checked = GetEngine().DLCIsInstalled(kvp.Key);
                    ++count;
                }
            }
            catch (Exception e)
            {
                Log("Exception setting up DLC: " + e.ToString());

            }

            if (Engine.TestClient)
            {
                lblTestClient.Visible = true;
            }

            TranslateUI();
        }

        /// <summary>
        /// Init Steam Engine.
        /// </summary>
        private void SteamEngineStartup()
        {
            if (!SteamEngine.Init(GameID, ProductID, SteamFolder))
            {
                ShowError("Internal error failed to start steam engine");
                Application.Exit();
            }

            EnsureSingleLauncher();

            if (!Engine.Init(GameID, ProductID, true, SteamFolder))
            {
                ShowError("Internal error failed to start network engine");
                Application.Exit();
            }
            Engine.Language = SteamEngine.Language;
            //After both inits, make sure we only run one
            if (!WeOwnMutex)
            {
                ShowError("Error another instance of the [PRODUCT_DESCRIPTION] Launcher is already running");
                Application.Exit();
            }
            Log("UI Open");

            if (UpdateDirPermissions)
                Engine.GrantEveryoneDirPermissions();

            if (!Engine.OneTimeCompatibleMachineChecks() && ShowEngineErrorIfAvailable())
                Application.Exit();

            Text = this.SteamEngine.ProductName;
            this.lblGameName.Text = this.SteamEngine.ProductName;
            labGameVersion.Text = this.SteamEngine.ProductVersion;
            labLauncherVersion.Text = Engine.LauncherVersion;
            this.cb64Bit.Checked = this.SteamEngine.Use64;
            this.cbIUseTray.Checked = Engine.MinimizeToTray;
            tbCommandLine.Text = this.SteamEngine.CommandLineExtras;

            TellEngineWeAreNotMinimized();

            Engine.AsyncConnectToServer();

            AutoLaunchCountDown = 5;
            btnPlayPauseResume.Text = AutoLaunchCountDown.ToString();
            btnPlayPauseResume.BackgroundImage = null;
            this.AutoLaunchTimer.Interval = 1000;
            AutoLaunchTimer.Tick += new System.EventHandler(this.autoLaunchTimer_Tick);
            AutoLaunchTimer.Start();

            TranslateUI();
        }


        /// <summary>
        /// Basic timer for the Patcher Engine to run on
        /// </summary>
        private void TimerForEngine_Tick(object sender, EventArgs e)
        {
            TimerForEngine.Enabled = false;

            if (Engine != null)
            {
                Engine.DoTick();
                if (SteamBypassMode)
                    labGameVersion.Text = this.SteamEngine.ProductVersion;
                else
                    labGameVersion.Text = Engine.ProductVersion;
                labLauncherVersion.Text = Engine.LauncherVersion;

                //This stuff needs to be done always regardless of minimizing
                prgStatus.DisplayText = Engine.Status;

                if (Engine.PercentCompleted < prgStatus.Maximum)
                {
                    prgStatus.Value = Engine.PercentCompleted;
                }
                else
                {
                    prgStatus.Value = prgStatus.Maximum;
                }

                // Skip the usual button state code, if the autolaunch countdown is in play. When the countdown
                // timer ticks, the button's enabled state will be adjusted as is appropriate.
                if (AutoLaunchCountDown > 0)
                {
                    btnPlayPauseResume.Enabled = true;
                    btnPlayPauseResume.Text = AutoLaunchCountDown.ToString();
                    btnPlayPauseResume.BackgroundImage = null;
                }
                else
                {
                    if (Engine.IsPlayable && !Engine.IsPaused)
                    {
                        btnPlayPauseResume.Enabled = true;
                        btnPlayPauseResume.Text = "";
                        btnPlayPauseResume.BackgroundImage = Properties.Resources.Play;
                        btnPlayPauseResume.BackgroundImageLayout = ImageLayout.Center;
                    }
                    else if (Engine.IsPaused)
                    {
                        btnPlayPauseResume.Enabled = true;
                        btnPlayPauseResume.Text = "";
                        btnPlayPauseResume.BackgroundImage = Properties.Resources.Play;
                        btnPlayPauseResume.BackgroundImageLayout = ImageLayout.Center;
                    }
                    else if (Engine.IsUpdating && !Engine.IsPaused)
                    {
                        btnPlayPauseResume.Enabled = true;
                        btnPlayPauseResume.Text = "";
                        btnPlayPauseResume.BackgroundImage = Properties.Resources.Pause;
                        btnPlayPauseResume.BackgroundImageLayout = ImageLayout.Center;
                    }
                    else
                    {
                        btnPlayPauseResume.Enabled = false;
                        btnPlayPauseResume.Text = "Loading...";
                        btnPlayPauseResume.BackgroundImage = null;
                        btnPlayPauseResume.BackgroundImageLayout = ImageLayout.Center;
                    }
                }

                string description = Engine.Status;
                if (!string.IsNullOrEmpty(description) && description.Length >= 64) description = description.Substring(0, 60) + "...";
                trayIcon.Text = description;

                if (SteamBypassMode)
                {
                    // Skip the usual button state code, if the autolaunch countdown is in play. When the countdown
                    // timer ticks, the button's enabled state will be adjusted as is appropriate.
                    if (AutoLaunchCountDown > 0)
                    {
                        btnPlayPauseResume.Enabled = true;
                        btnPlayPauseResume.Text = AutoLaunchCountDown.ToString();
                        btnPlayPauseResume.BackgroundImage = null;
                    }
                    else
                    {
                        Text = SteamEngine.ProductName;
                        this.lblGameName.Text = this.SteamEngine.ProductName;
                        btnPlayPauseResume.Enabled = true;
                        btnPlayPauseResume.Text = "";
                        btnPlayPauseResume.BackgroundImage = Properties.Resources.Play;
                        btnPlayPauseResume.BackgroundImageLayout = ImageLayout.Center;
                    }
                }
                else
                {
                    Text = Engine.ProductName;
                    this.lblGameName.Text = Engine.ProductName;
                }

                bool isRunning = Engine.IsRunning;
                if (LastRunningState != isRunning)
                {
                    LastRunningState = isRunning;
                    WindowState = isRunning ? FormWindowState.Minimized : FormWindowState.Normal;
                    TimeToClose = isRunning ? DateTime.Now.AddSeconds(30) : DateTime.MaxValue;
                }

                PError exception = Engine.GetError();
                while (exception != null)
                {
                    if (exception.IsFatal)
                    {
                        ShowError(exception.Message);
                        Close();
                    }
                    else if (exception.IsInfo)
                    {
                        ShowInfo(exception.Message);
                    }
                    else
                    {
                        ShowWarning(exception.Message);
                    }
                    exception = Engine.GetError();
                }

                //Discovery

                if (!CompletedDiscovery && Engine.IsPlayable)
                {
                    DiscoveryData discoveryData;
                    if (SteamBypassMode)
                        discoveryData = WebCalls.GetDiscoveryData(GameID, ProductID, SteamEngine.ProductVersion);
                    else
                        discoveryData = WebCalls.GetDiscoveryData(GameID, ProductID, Engine.ProductVersion);
                    if (discoveryData.Success)
                    {
                        CompletedDiscovery = true;
                        if (SteamBypassMode)
                        {
                            SteamEngine.SetDiscoveryCommandLine(discoveryData.CommandLine);

                            if ((discoveryData.Languages != null) && (discoveryData.Languages.Count() > 0))
                            {
                                string lang = this.SteamBypassMode ? this.SteamEngine.Language : Engine.Language;
                                string displaytext = Engine.Translate.GetTranslatedLanguageName(lang);

                                SteamEngine.SetLanguages(discoveryData.Languages);

                                //Setup Languages
                                ddlLanguage.Items.Clear();
                                foreach (string nativelang in discoveryData.Languages)
                                {
                                    string displaylang = Engine.Translate.GetTranslatedLanguageName(nativelang);
                                    ddlLanguage.Items.Add(displaylang);
                                }

                                for (int i = 0; i < ddlLanguage.Items.Count; ++i)
                                {
                                    if (ddlLanguage.Items[i].ToString() == displaytext)
                                    {
                                        ddlLanguage.SelectedIndex = i;
                                    }
                                }
                                ddlLanguage.DisplayText = Engine.Translate["Language"];
                            }

                            SteamEngine.SaveJsonConfig();
                        }
                        else
                        {
                            Engine.SetDiscoveryCommandLine(discoveryData.CommandLine);
                        }
                    }
                }
            }
            if (DateTime.Now > TimeToClose)
            {
                Close();
            }

            TimerForEngine.Enabled = true;
        }

        private void Log(string message)
        {
            if (SteamBypassMode && SteamEngine != null)
            {
                SteamEngine.Log(message);
                return;
            }

            if (null != Engine)
            {
                Engine.Log(message);
            }
        }

        private bool IsMinimized
        {
            get { return this.WindowState == FormWindowState.Minimized; }
        }


        private void MsgBoxTranslation(string msg, string caption, out string tMsg, out string tCap)
        {
            tCap = caption;
            tMsg = msg;

            if (this.Engine != null && this.Engine.Translate != null)
            {
                try
                {
                    tCap = Engine.Translate[caption];
                    tMsg = Engine.Translate[msg];
                }
                catch (Exception)
                {
                    tCap = caption;
                    tMsg = msg;
                }
            }

            tMsg = tMsg.Replace("[PRODUCT_DESCRIPTION]", ProductName);
        }

        private void ShowError(string err)
        {
            if (!IsMinimized)
            {
                string tMsg;
                string tCap;
                MsgBoxTranslation(err, "Error", out tMsg, out tCap);
                MessageBox.Show(tMsg, tCap, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void ShowWarning(string warn)
        {
            if (!IsMinimized)
            {
                string tMsg;
                string tCap;
                MsgBoxTranslation(warn, "Warning", out tMsg, out tCap);
                MessageBox.Show(tMsg, tCap, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void ShowInfo(string info)
        {
            if (!IsMinimized)
            {
                string tMsg;
                string tCap;
                MsgBoxTranslation(info, "", out tMsg, out tCap);
                MessageBox.Show(tMsg, "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        private void TellEngineWeAreNotMinimized()
        {
            if (Engine != null)
                Engine.UILaunched();
            Engine.IsTrayMode = false;
        }

        private bool AskQuestion(string question)
        {
            if (IsMinimized)
                return false;

            return MessageBox.Show(question, ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes;
        }
        private void ParseCommandLine(string[] args)
        {
            foreach (string arg in args)
            {
                string[] list;
                list = arg.ToLower().Split(new char[] { '=' });
                switch (list[0])
                {
                    case "game":
                        {
                            if (list.Length < 2) continue;
                            int.TryParse(list[1], out GameID);
                            break;
                        }
                    case "product":
                        {
                            if (list.Length < 2) continue;
                            int.TryParse(list[1], out ProductID);
                            break;
                        }
                    case "steam":
                        {
                            SteamBypassMode = true;
                            break;
                        }
                    case "stdir":
                        {
                            if (list.Length < 2) continue;
                            SteamFolder = list[1];
                            break;
                        }
                    case "dirpermissions":
                        {
                            UpdateDirPermissions = true;
                            break;
                        }
                    case "rscount":
                        {
                            if (list.Length < 2) continue;
                            int.TryParse(list[1], out RestartCount);
                            break;
                        }
                }
            }
        }

        private void LauncherV7_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void LauncherV7_Resize(object sender, EventArgs e)
        {
            // A form shown again from the tray is left visible: Mono raises Resize while it shows a
            // minimized form.
            if (WindowState == FormWindowState.Minimized && !trayIcon.Visible)
            {
                Hide();
                trayIcon.Visible = true;
            }
        }
        #region event handlers
        private void trayIcon_Click(object sender, EventArgs e)
        {
            Log("UnMinimize from tray clicked");
            Engine.SetShutdownOnCompletion(false);
            Show();
            WindowState = FormWindowState.Normal;
            trayIcon.Visible = false;
            TellEngineWeAreNotMinimized();
        }
        private void btnPlayPauseResume_Click(object sender, EventArgs e)
        {
            Log("Play_Pause_Resume button pressed");
            if ((Engine.IsPlayable && !Engine.IsPaused) || (SteamBypassMode == true)) // Show Play Button
            {
                bool LaunchSuccess;
                if (SteamBypassMode)
                {
                    if (Engine.IsUpdating)
                    {
                        Log("Steam Can't play because of launcher update");
                        return;
                    }
                    LaunchSuccess = SteamEngine.Play();
                }
                else
                {
                    LaunchSuccess = Engine.Play();
                }
                if (!LaunchSuccess)
                {
                    ShowWarning("Failed to launch game");
                    return;
                }
                else
                {
                    Application.Exit(); // Prevents the autoclose timer which may kick in before the game load screen
                    return;
                }
            }

            if (Engine.IsPaused)
            {
                Engine.Resume();
            } 
            else if (Engine.IsUpdating && !Engine.IsPaused) 
            {
                Engine.Pause();
            }
        }

        private void cb64Bit_Click(object sender, EventArgs e)
        {
            Log("64Bit changed");

            if (!InitComplete || Engine == null)
                return;
            CustomCheckBox chk = (CustomCheckBox)sender;
            chk.Checked = !chk.Checked;

            if (SteamBypassMode)
            {
                SteamEngine.Use64 = cb64Bit.Checked;
                return;
            }
            Engine.Use64 = cb64Bit.Checked;
        }

        private void cbIUseTray_Click(object sender, EventArgs e)
        {
            Log("UseTray Changed");
            CustomCheckBox chk = (CustomCheckBox)sender;
            chk.Checked = !chk.Checked;
            if (!InitComplete || Engine == null)
                return;
            Engine.MinimizeToTray = cbIUseTray.Checked;
        }

        private void LauncherV7_ConfirmClosing(object sender, FormClosingEventArgs e)
        {
            bool engineBusy = Engine != null && Engine.IsBusy;
            bool minToTray = Engine != null && Engine.MinimizeToTray;
            if (engineBusy)
            {
                //Ugly!!!! Ugly!!!!  Trying to patch around a deadlock
                System.Threading.Thread.Sleep(100);
            }

            if (Engine != null && Engine.IsBusy && minToTray)
            {
                string question = "[PRODUCT_DESCRIPTION] is currently updating.  Closing will minimize to the tray until the update is finished.If you reboot or turn off your PC the install may be corrupted.\n\n Do you still wish to exit?";
                if (Engine.Translate != null)
                    question = Engine.Translate[question];
                question = question.Replace("[PRODUCT_DESCRIPTION]", ProductName);
                if (!AskQuestion(question))
                {
                    e.Cancel = true;
                    return;
                }
            }

            trayIcon.Visible = false;
            if (this.Engine != null)
                Log("UI Closed");
        }

        private void trayIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            //Don't want to do anything here because is we Unmiminize on this event it is called twice on maximize
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            Log("Options menu opened");
            ResetAutoLaunch();
            pnlCover.Visible = true;
            pnlCover.BringToFront();
            pnlOptions.Show();
            pnlOptions.BringToFront();
        }

        private void btnOptionsClose_Click(object sender, EventArgs e)
        {
            Log("Options menu Closed");
            pnlOptions.Hide();
            pnlCover.Hide();
            if (SteamBypassMode)
            {
                if (SteamEngine.CommandLineExtras != tbCommandLine.Text)
                {
                    SteamEngine.CommandLineExtras = tbCommandLine.Text;
                }
            }
            else
            {
                if (Engine.CommandLineExtras != tbCommandLine.Text)
                {
                    Engine.CommandLineExtras = tbCommandLine.Text;
                }

                GetEngine().CheckForUpdatesNow();
            }
            //For some reason the color of this box gets messed up so we need to repaint it.
            ddlLanguage.Invalidate();
        }

        private void chkDLC_Click(object sender, EventArgs e)
        {
            Log("DLC changed");
            CustomCheckBox chk = (CustomCheckBox)sender;
            chk.Checked = !chk.Checked;
            int product_id = (int)chk.Tag;
            GetEngine().SubscribeDLC(product_id, chk.Checked);
        }
        #endregion

        public void ddlLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            Log("Language changed");
            // Get the currently selected item ToString.
            string languagename = this.SteamBypassMode ? this.SteamEngine.Language : Engine.Language;
            if (this.ddlLanguage.SelectedItem.ToString() != languagename)
            {
                string eng = Engine.Translate.GetLangaugeName(this.ddlLanguage.SelectedItem.ToString());
                if (eng == "Unknown")
                    return;

                if (this.SteamBypassMode)
                {
                    SteamEngine.Language = eng;
                    Engine.Language = eng;
                    try
                    {
                        Engine.Translate.Code = eng;
                    }
                    catch (Exception e2)
                    {
                        Log("Exception setting language" + e2);
                    }

                    SteamEngine.SaveJsonConfig();
                }
                else
                {
                    Engine.Language = eng;
                    try
                    {
                        Engine.Translate.Code = eng;
                    }
                    catch (Exception e2)
                    {
                        Log("Exception setting language" + e2);
                    }

                }
                
            }
            TranslateUI();
        }

        private void LauncherV7_MouseDown(object sender, MouseEventArgs e)
        {
            ResetAutoLaunch();

            // Allow the main window to be dragged around
            if (e.Button == MouseButtons.Left)
            {
                LauncherV7.ReleaseCapture();
                LauncherV7.SendMessage(this.Handle, LauncherV7.WM_NCLBUTTONDOWN, LauncherV7.HT_CAPTION, 0);
            }

        }

        private void ddlLanguage_MouseDown(object sender, MouseEventArgs e)
        {
            ResetAutoLaunch();
            ddlLanguage.CustomMouseDown(e.X, e.Y);
        }

        private void ddlLanguage_MouseUp(object sender, MouseEventArgs e)
        {
            ddlLanguage.CustomMouseUp(e.X, e.Y);
        }

        private void ddlLanguage_MouseMove(object sender, MouseEventArgs e)
        {
            ddlLanguage.CustomMouseMove(e.X, e.Y);
        }

        private void ddlLanguage_MouseLeave(object sender, EventArgs e)
        {
            ddlLanguage.CustomMouseLeave();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Log("Close button clicked");
            ResetAutoLaunch();

            bool engineBusy = Engine != null && Engine.IsBusy;
            bool minToTray = Engine != null && Engine.MinimizeToTray;
            if (engineBusy)
            {
                //Ugly!!!! Ugly!!!!  Trying to patch around a deadlock
                System.Threading.Thread.Sleep(100);
            }

            if (Engine != null && Engine.IsBusy && minToTray)
            {
                WindowState = FormWindowState.Minimized;
                Engine.SetShutdownOnCompletion(true);
                Engine.IsTrayMode = true;
                return;
            }
            Application.Exit();
        }

        private void btnMinimize_Click(object sender, EventArgs e)
        {
            Log("Minimize button clicked");
            ResetAutoLaunch();
            WindowState = FormWindowState.Minimized;
            Engine.IsTrayMode = true;
        }

        private bool IsLive()
        {
            if (ProductID == 17 || ProductID == 402 || ProductID == 10 || ProductID == 351 || ProductID == 702)
                return true;
            return false;
        }

        private void autoLaunchTimer_Tick(object sender, EventArgs e)
        {
            // Make sure this function gets run on the UI thread to avoid threading exceptions
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(autoLaunchTimer_Tick), new object[] { sender, e });
                return;
            }

            if (Engine.IsUpdating)
            {
                ResetAutoLaunch();
                Log("Aborting countdown, because an update is running");
                return;
            }

            // Skip the countdown if the play button isn't in play mode. This occurs
            // when the play button is disabled, or the patch process is updating.
            if (AutoLaunchCountDown <= 0)
            {
                AutoLaunchCountDown = 0;
                this.AutoLaunchTimer.Stop();

                if (((Engine.IsPlayable && !Engine.IsPaused)) || (SteamBypassMode == true)) // Show Play Button
                {
                    // Don't launch if the update/repair is running
                    if (!Engine.IsUpdating)
                    {
                        bool LaunchSuccess;
                        if (SteamBypassMode)
                        {
                            LaunchSuccess = SteamEngine.Play();
                        }
                        else
                        {
                            LaunchSuccess = Engine.Play();
                        }
                        if (!LaunchSuccess)
                        {
                            ShowWarning("Failed to start the game");
                            return;
                        }
                        else
                        {
                            Application.Exit(); // Prevents the autoclose timer which may kick in before the game load screen
                            return;
                        }
                    }
                    else
                    {
                        Log("Aborting auto launch, because an update is running");
                        return;
                    }
                }
            }
            else
            {
                --AutoLaunchCountDown;
                btnPlayPauseResume.Text = AutoLaunchCountDown.ToString();
                btnPlayPauseResume.BackgroundImage = null;
            }
        }

        private void ResetAutoLaunch()
        {
            this.AutoLaunchTimer.Stop();
            AutoLaunchCountDown = 0;
            this.btnPlayPauseResume.Text = "";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LauncherV7));
            this.btnPlayPauseResume = new System.Windows.Forms.Button();
            this.labLauncherVersion = new System.Windows.Forms.Label();
            this.tbCommandLine = new CustomControls.CustomTextBox();
            this.lblCommandLineExtras = new System.Windows.Forms.Label();
            this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.btnSettings = new System.Windows.Forms.Button();
            this.labGameVersion = new System.Windows.Forms.Label();
            this.pnlOptions = new System.Windows.Forms.Panel();
            this.lblTestClient = new System.Windows.Forms.Label();
            this.lblOptionsDivider = new System.Windows.Forms.Label();
            this.chkDLCThree = new CustomControls.CustomCheckBox();
            this.chkDLCTwo = new CustomControls.CustomCheckBox();
            this.chkDLCOne = new CustomControls.CustomCheckBox();
            this.btnOptionsClose = new System.Windows.Forms.Button();
            this.lblOptions = new System.Windows.Forms.Label();
            this.cbIUseTray = new CustomControls.CustomCheckBox();
            this.cb64Bit = new CustomControls.CustomCheckBox();
            this.pbBackground = new System.Windows.Forms.PictureBox();
            this.pnlCover = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnMinimize = new System.Windows.Forms.Button();
            this.lblGameName = new System.Windows.Forms.Label();
            this.ddlLanguage = new CustomControls.CustomLanguageBox();
            this.prgStatus = new CustomControls.CustomProgressBar();
            this.pnlOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbBackground)).BeginInit();
            this.SuspendLayout();
            // 
            // btnPlayPauseResume
            // 
            this.btnPlayPauseResume.Enabled = false;
            this.btnPlayPauseResume.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlayPauseResume.Font = new System.Drawing.Font("Segoe UI", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPlayPauseResume.Location = new System.Drawing.Point(131, 420);
            this.btnPlayPauseResume.Name = "btnPlayPauseResume";
            this.btnPlayPauseResume.Size = new System.Drawing.Size(190, 55);
            this.btnPlayPauseResume.TabIndex = 0;
            this.btnPlayPauseResume.Text = "Loading...";
            this.btnPlayPauseResume.UseVisualStyleBackColor = true;
            this.btnPlayPauseResume.Click += new System.EventHandler(this.btnPlayPauseResume_Click);
            // 
            // labLauncherVersion
            // 
            this.labLauncherVersion.AutoSize = true;
            this.labLauncherVersion.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labLauncherVersion.Location = new System.Drawing.Point(221, 44);
            this.labLauncherVersion.Name = "labLauncherVersion";
            this.labLauncherVersion.Size = new System.Drawing.Size(44, 15);
            this.labLauncherVersion.TabIndex = 11;
            this.labLauncherVersion.Text = "0.0.0.0";
            this.labLauncherVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbCommandLine
            // 
            this.tbCommandLine.Location = new System.Drawing.Point(27, 234);
            this.tbCommandLine.Margin = new System.Windows.Forms.Padding(5, 5, 3, 3);
            this.tbCommandLine.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.tbCommandLine.Name = "tbCommandLine";
            this.tbCommandLine.Size = new System.Drawing.Size(226, 22);
            this.tbCommandLine.TabIndex = 15;
            // 
            // lblCommandLineExtras
            // 
            this.lblCommandLineExtras.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.lblCommandLineExtras.Location = new System.Drawing.Point(24, 212);
            this.lblCommandLineExtras.Name = "lblCommandLineExtras";
            this.lblCommandLineExtras.Size = new System.Drawing.Size(161, 20);
            this.lblCommandLineExtras.TabIndex = 14;
            this.lblCommandLineExtras.Text = "Command Line Extras:";
            this.lblCommandLineExtras.UseCompatibleTextRendering = true;
            // 
            // trayIcon
            // 
            this.trayIcon.BalloonTipText = "Contoso Launcher";
            this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
            this.trayIcon.Text = "Contoso Launcher";
            this.trayIcon.Visible = true;
            this.trayIcon.Click += new System.EventHandler(this.trayIcon_Click);
            this.trayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.trayIcon_MouseDoubleClick);
            // 
            // btnSettings
            // 
            this.btnSettings.FlatAppearance.BorderSize = 0;
            this.btnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSettings.Location = new System.Drawing.Point(358, 28);
            this.btnSettings.Margin = new System.Windows.Forms.Padding(0);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(13, 13);
            this.btnSettings.TabIndex = 16;
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // labGameVersion
            // 
            this.labGameVersion.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labGameVersion.Location = new System.Drawing.Point(327, 416);
            this.labGameVersion.Name = "labGameVersion";
            this.labGameVersion.Size = new System.Drawing.Size(89, 18);
            this.labGameVersion.TabIndex = 17;
            this.labGameVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pnlOptions
            // 
            this.pnlOptions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlOptions.Controls.Add(this.lblTestClient);
            this.pnlOptions.Controls.Add(this.lblOptionsDivider);
            this.pnlOptions.Controls.Add(this.chkDLCThree);
            this.pnlOptions.Controls.Add(this.chkDLCTwo);
            this.pnlOptions.Controls.Add(this.chkDLCOne);
            this.pnlOptions.Controls.Add(this.btnOptionsClose);
            this.pnlOptions.Controls.Add(this.lblOptions);
            this.pnlOptions.Controls.Add(this.cbIUseTray);
            this.pnlOptions.Controls.Add(this.labLauncherVersion);
            this.pnlOptions.Controls.Add(this.cb64Bit);
            this.pnlOptions.Controls.Add(this.lblCommandLineExtras);
            this.pnlOptions.Controls.Add(this.tbCommandLine);
            this.pnlOptions.Location = new System.Drawing.Point(87, 170);
            this.pnlOptions.Name = "pnlOptions";
            this.pnlOptions.Size = new System.Drawing.Size(275, 275);
            this.pnlOptions.TabIndex = 20;
            // 
            // lblTestClient
            // 
            this.lblTestClient.ForeColor = System.Drawing.Color.Red;
            this.lblTestClient.Location = new System.Drawing.Point(16, 43);
            this.lblTestClient.Name = "lblTestClient";
            this.lblTestClient.Size = new System.Drawing.Size(83, 22);
            this.lblTestClient.TabIndex = 22;
            this.lblTestClient.Text = "Test Client";
            this.lblTestClient.Visible = false;
            // 
            // lblOptionsDivider
            // 
            this.lblOptionsDivider.Location = new System.Drawing.Point(14, 39);
            this.lblOptionsDivider.Name = "lblOptionsDivider";
            this.lblOptionsDivider.Size = new System.Drawing.Size(248, 1);
            this.lblOptionsDivider.TabIndex = 21;
            // 
            // chkDLCThree
            // 
            this.chkDLCThree.Checked = false;
            this.chkDLCThree.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.chkDLCThree.Location = new System.Drawing.Point(27, 172);
            this.chkDLCThree.Name = "chkDLCThree";
            this.chkDLCThree.Size = new System.Drawing.Size(226, 23);
            this.chkDLCThree.TabIndex = 20;
            this.chkDLCThree.Visible = false;
            this.chkDLCThree.Click += new System.EventHandler(this.chkDLC_Click);
            // 
            // chkDLCTwo
            // 
            this.chkDLCTwo.Checked = false;
            this.chkDLCTwo.Location = new System.Drawing.Point(27, 147);
            this.chkDLCTwo.Name = "chkDLCTwo";
            this.chkDLCTwo.Size = new System.Drawing.Size(226, 23);
            this.chkDLCTwo.TabIndex = 19;
            this.chkDLCTwo.Visible = false;
            this.chkDLCTwo.Click += new System.EventHandler(this.chkDLC_Click);
            // 
            // chkDLCOne
            // 
            this.chkDLCOne.Checked = false;
            this.chkDLCOne.Font = new System.Drawing.Font("Segoe UI", 11.25F);
            this.chkDLCOne.Location = new System.Drawing.Point(27, 122);
            this.chkDLCOne.Name = "chkDLCOne";
            this.chkDLCOne.Size = new System.Drawing.Size(226, 23);
            this.chkDLCOne.TabIndex = 18;
            this.chkDLCOne.Visible = false;
            this.chkDLCOne.Click += new System.EventHandler(this.chkDLC_Click);
            // 
            // btnOptionsClose
            // 
            this.btnOptionsClose.FlatAppearance.BorderSize = 0;
            this.btnOptionsClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOptionsClose.Location = new System.Drawing.Point(251, 17);
            this.btnOptionsClose.Name = "btnOptionsClose";
            this.btnOptionsClose.Size = new System.Drawing.Size(13, 13);
            this.btnOptionsClose.TabIndex = 17;
            this.btnOptionsClose.UseCompatibleTextRendering = true;
            this.btnOptionsClose.UseVisualStyleBackColor = true;
            this.btnOptionsClose.Click += new System.EventHandler(this.btnOptionsClose_Click);
            // 
            // lblOptions
            // 
            this.lblOptions.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOptions.Location = new System.Drawing.Point(13, 9);
            this.lblOptions.Name = "lblOptions";
            this.lblOptions.Size = new System.Drawing.Size(198, 22);
            this.lblOptions.TabIndex = 16;
            this.lblOptions.Text = "OPTIONS";
            this.lblOptions.UseCompatibleTextRendering = true;
            // 
            // cbIUseTray
            // 
            this.cbIUseTray.Checked = false;
            this.cbIUseTray.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbIUseTray.Location = new System.Drawing.Point(27, 97);
            this.cbIUseTray.Name = "cbIUseTray";
            this.cbIUseTray.Size = new System.Drawing.Size(226, 23);
            this.cbIUseTray.TabIndex = 7;
            this.cbIUseTray.Text = "Minimize To Tray";
            this.cbIUseTray.Click += new System.EventHandler(this.cbIUseTray_Click);
            // 
            // cb64Bit
            // 
            this.cb64Bit.Checked = false;
            this.cb64Bit.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cb64Bit.Location = new System.Drawing.Point(27, 72);
            this.cb64Bit.Name = "cb64Bit";
            this.cb64Bit.Size = new System.Drawing.Size(226, 23);
            this.cb64Bit.TabIndex = 6;
            this.cb64Bit.Text = "Use 64-Bit Client";
            this.cb64Bit.Click += new System.EventHandler(this.cb64Bit_Click);
            // 
            // pbBackground
            // 
            this.pbBackground.Image = global::LauncherV7.Properties.Resources.SmiteBg;
            this.pbBackground.Location = new System.Drawing.Point(0, 0);
            this.pbBackground.Name = "pbBackground";
            this.pbBackground.Size = new System.Drawing.Size(446, 575);
            this.pbBackground.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbBackground.TabIndex = 12;
            this.pbBackground.TabStop = false;
            // 
            // pnlCover
            // 
            this.pnlCover.Location = new System.Drawing.Point(-1, -1);
            this.pnlCover.Name = "pnlCover";
            this.pnlCover.Size = new System.Drawing.Size(446, 575);
            this.pnlCover.TabIndex = 21;
            // 
            // btnClose
            // 
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Location = new System.Drawing.Point(403, 28);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(13, 13);
            this.btnClose.TabIndex = 0;
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnMinimize
            // 
            this.btnMinimize.FlatAppearance.BorderSize = 0;
            this.btnMinimize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMinimize.Location = new System.Drawing.Point(380, 28);
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.Size = new System.Drawing.Size(13, 13);
            this.btnMinimize.TabIndex = 0;
            this.btnMinimize.UseVisualStyleBackColor = true;
            this.btnMinimize.Click += new System.EventHandler(this.btnMinimize_Click);
            // 
            // lblGameName
            // 
            this.lblGameName.AutoEllipsis = true;
            this.lblGameName.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGameName.Location = new System.Drawing.Point(34, 416);
            this.lblGameName.Name = "lblGameName";
            this.lblGameName.Size = new System.Drawing.Size(91, 18);
            this.lblGameName.TabIndex = 0;
            // 
            // ddlLanguage
            // 
            this.ddlLanguage.BackColor = System.Drawing.Color.Transparent;
            this.ddlLanguage.Location = new System.Drawing.Point(31, 22);
            this.ddlLanguage.Name = "ddlLanguage";
            this.ddlLanguage.SelectedIndex = -1;
            this.ddlLanguage.SelectedItem = "English";
            this.ddlLanguage.Size = new System.Drawing.Size(170, 20);
            this.ddlLanguage.TabIndex = 9;
            this.ddlLanguage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ddlLanguage_MouseDown);
            this.ddlLanguage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ddlLanguage_MouseUp);
            this.ddlLanguage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ddlLanguage_MouseMove);
            this.ddlLanguage.MouseLeave += new System.EventHandler(this.ddlLanguage_MouseLeave);
            // 
            // prgStatus
            // 
            this.prgStatus.DisplayText = null;
            this.prgStatus.Location = new System.Drawing.Point(34, 383);
            this.prgStatus.Name = "prgStatus";
            this.prgStatus.Size = new System.Drawing.Size(382, 23);
            this.prgStatus.TabIndex = 19;
            // 
            // LauncherV7
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(446, 575);
            this.Controls.Add(this.ddlLanguage);
            this.Controls.Add(this.btnMinimize);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.pnlOptions);
            this.Controls.Add(this.prgStatus);
            this.Controls.Add(this.labGameVersion);
            this.Controls.Add(this.lblGameName);
            this.Controls.Add(this.btnPlayPauseResume);
            this.Controls.Add(this.pbBackground);
            this.Controls.Add(this.pnlCover);
            this.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "LauncherV7";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Contoso Skinny Launcher V7";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LauncherV7_FormClosing);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LauncherV7_ConfirmClosing);
            this.Resize += new System.EventHandler(this.LauncherV7_Resize);
            this.pnlOptions.ResumeLayout(false);
            this.pnlOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbBackground)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
