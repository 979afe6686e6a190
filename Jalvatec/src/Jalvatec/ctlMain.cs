/*
 * A Windows Forms user control that drives an HSPA modem through the HSPA native calls and shows
 * connection, signal and settings pages. On load it lays out the pages and reads settings from
 * Default.ini or User.ini. On SUSI boards it also sets and reads the SIM holder GPIO. It then
 * initialises the modem and SIM, and dials at once when auto dial is on and the modem reports
 * signal and an operator. After that, timer1 starts the bkg_ShowConnectionSpeed and bkg_ShowSignal
 * workers while their flags allow. ShowConnectionSpeed shows elapsed time, and after more than 30
 * polls without a link it either re-initialises the modem or redials.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

using System.IO;
using System.Text;
using System.Xml.Xsl;
using System.Xml.XPath;
using PluginInterface;


namespace Jalvatec
{
    public partial class ctlMain : UserControl
    {
        private IPluginHost myHost;
        private IPlugin myPlugin;
        // Every PIN, APN, phone number and name goes to and from the modem as ASCII bytes.
        private Encoding ACE = Encoding.ASCII;
        /// <summary>
        /// Used by HideESSForm with nCmdShow 0, the Win32 value that hides a window.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ShowWindow(int hWnd, int nCmdShow);

        // ushort because EWF_HSPA_GetPinRemaining fills them by ref.
        private ushort pin1, pin2, puk1, puk2;
        /// <summary>
        /// SignalQuality keeps the last reading; 99 or 0 blocks dialing. globeCount is the timer1
        /// tick counter and also picks the dimmed dot. gCount counts polls without a link.
        /// gConnect_Status is 0 when idle, 1 once a poll sees a link and 2 after a dial call is
        /// accepted.
        /// </summary>
        private int SignalQuality, CurrentMode, USTSEvent, mode, gConnect_Status, globeCount, gCount, gCountConnect, gHideFormCount, oldStatus, Panelx, Panely;
        /// <summary>
        /// gModifySetting gates SaveDefaultSetting. gAutoDial and gAutoReDial are always read from
        /// Default.ini, while the redial path reads checkBox_Redial directly.
        /// </summary>
        private bool gSettingModify_Temp, gdebugScreen, gModifySetting, gPingServer, gAutoReDial, gAutoDial, gLog, gLockSIM, gSupportVoice, gStop, bCreateFtpTestFile;
        // A worker is started only while its flag is true, so these start true.
        private bool bShowConnectionSpeed = true, bSignalQualityCompleted = true, bQueryModeCompleted = true;
        /// <summary>
        /// platform holds the SUSI board name. It stays null when SUSI4.dll is absent or the board
        /// name cannot be read, so every ARK-2151V/ARK-2121V check is then false.
        /// </summary>
        private string gServerIP, gUserName, gPassword, gProfilename, gPhoneNumber, gAPN, gSIM, platform;
        private SBaseStation StationInformation;

        // Settings, logs and the FTP test files all lie in the plug-in's folder.
        private string IniPath = CrossOS.CsPath(Application.StartupPath + @"\Plugins\Jalvatec\Default.ini");
        private string UserIniPath = CrossOS.CsPath(Application.StartupPath + @"\Plugins\Jalvatec\User.ini");
        private string APNIniPath = CrossOS.CsPath(Application.StartupPath + @"\Plugins\Jalvatec\APN.ini");
        private string SIMHolderPath = CrossOS.CsPath(Application.StartupPath + @"\Plugins\Jalvatec\SIMHolder.ini");
        // Prefix of the module log; WriteModuleLog adds "_yyyy-MM-dd.txt".
        private string ModuleLogPath = CrossOS.CsPath(Application.StartupPath + @"\Plugins\Jalvatec\ModuleLog");
        private string sUpLoadFile = CrossOS.CsPath(Application.StartupPath + @"\Plugins\Jalvatec\upload.txt");
        private string sDownLoadFile = CrossOS.CsPath(Application.StartupPath + @"\Plugins\Jalvatec\download.txt");

        /// <summary>
        /// The FTP test file is made once here, as ftp_Check refuses every test until it exists.
        /// </summary>
        public ctlMain()
        {
            InitializeComponent();
            bkg_CreateFtpTestFile.RunWorkerAsync();
        }

        public IPluginHost PluginHost
        {
            get { return myHost; }
            set { myHost = value; }
        }

        public IPlugin Plugin
        {
            get { return myPlugin; }
            set { myPlugin = value; }
        }

        static void MessageThread(string message)
        {
            MessageBox.Show("AutoDial Enable, InitSIM Fail, auto restart ESS Jalvatec");
        }

        /// <summary>
        /// Order matters here. Settings load before the modem is initialised because init_HSPAInfo
        /// reads gAPN, and the auto dial check comes last so it sees the operator name that init
        /// wrote.
        /// </summary>
        private void ctlMain_Load(object sender, EventArgs e)
        {
            // All five pages share the origin (110, 80) and a 470 by 380 size, so they stack in
            // one place and visibility alone decides which one shows; panel_3G is the start page.
            Panelx = 110;
            Panely = 80;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel_3G.Location = new System.Drawing.Point(Panelx, Panely);
            this.panel_3G.Size = new System.Drawing.Size(470, 380);
            this.panel_Setting.Location = new System.Drawing.Point(Panelx, Panely);
            this.panel_Setting.Size = new System.Drawing.Size(470, 380);
            this.panel_phone.Location = new System.Drawing.Point(Panelx, Panely);
            this.panel_phone.Size = new System.Drawing.Size(470, 380);
            this.panel_ftp.Location = new System.Drawing.Point(Panelx, Panely);
            this.panel_ftp.Size = new System.Drawing.Size(470, 380);
            this.panel_Site_Survey.Location = new System.Drawing.Point(Panelx, Panely);
            this.panel_Site_Survey.Size = new System.Drawing.Size(470, 380);
            this.panel_3G.Visible = true;
            this.panel_Setting.Visible = false;
            this.panel_phone.Visible = false;
            this.panel_ftp.Visible = false;
            this.panel_Site_Survey.Visible = false;
            // The settings group boxes stack at (15, 90) in the same way. groupBox1_pin1 (height
            // 160) and groupBox1_SIM (from y 250, height 120) split that area one above the other.
            this.groupBox_Authenticatior.Location = new System.Drawing.Point(15, 90);
            this.groupBox_Authenticatior.Size = new System.Drawing.Size(400, 280);
            this.groupBox1_pin1.Location = new System.Drawing.Point(15, 90);
            this.groupBox1_pin1.Size = new System.Drawing.Size(400, 160);
            this.groupBox1_SIM.Location = new System.Drawing.Point(15, 250);
            this.groupBox1_SIM.Size = new System.Drawing.Size(400, 120);
            this.groupBox_WirelessMode.Location = new System.Drawing.Point(15, 90);
            this.groupBox_WirelessMode.Size = new System.Drawing.Size(400, 280);
            this.groupBox_About.Location = new System.Drawing.Point(15, 90);
            this.groupBox_About.Size = new System.Drawing.Size(400, 280);
            this.panel_Modify_wirelessMode.Location = new System.Drawing.Point(70, 140);
            this.panel_Modify_wirelessMode.Size = new System.Drawing.Size(340, 162);
            this.panel_ftp_Result.Location = new System.Drawing.Point(110, 35);
            this.panel_saved.Location = new System.Drawing.Point(70, 140);
            this.panel_saved.Size = new System.Drawing.Size(270, 170);
            // Cleared here; ShowConnectionSpeed or DialUpConnection raise it once the modem
            // reports a link or accepts a dial.
            gConnect_Status = 0;
            gSettingModify_Temp = false;            
            gdebugScreen = false;
            if (gdebugScreen == true)
            {
                return;
            }

            LoadDefaultSetting();
            // SIM holder selection and the board name both depend on the SUSI library, so both are
            // skipped when SUSI4.dll is not in the system directory.
            if (System.IO.File.Exists(Path.Combine(Environment.SystemDirectory, "SUSI4.dll")))
            {
                Init_SUSI();
                UInt32 ret;
                UInt32 value;
                if (System.IO.File.Exists(SIMHolderPath))
                {
                    Ini.IniFile ini = new Ini.IniFile(SIMHolderPath);
                    gSIM = ini.IniReadValue("SIM", "Holder");
                    // The Holder text is converted to the GPIO level, so it must hold a decimal
                    // number; Convert.ToUInt32 throws on any other text.
                    ret = Susi4.APIs.SusiGPIO.SusiGPIOSetLevel(8, 1, Convert.ToUInt32(gSIM));
                    if (ret != Susi4.APIs.SusiStatus.SUSI_STATUS_SUCCESS)
                    {
                        MessageBox.Show(string.Format("SusiGPIOSetLevel() failed. (0x{0:X8})", ret));
                    }
                }

                // The level is read back with the same GPIO arguments. 1 checks SIM1 and any other
                // value checks SIM2; a failed read leaves both radio buttons as they were.
                ret = Susi4.APIs.SusiGPIO.SusiGPIOGetLevel(8, 1, out value);
                if (ret == Susi4.APIs.SusiStatus.SUSI_STATUS_SUCCESS)
                {
                    if (value.ToString() == "1")
                    {
                        radioButton_SIM1.Checked = true;
                    }
                    else
                    {
                        radioButton_SIM2.Checked = true;
                    }
                }
            }

            // init_HSPA has already exited on codes 5 and 6, so the else branch handles any other
            // nonzero code. ARK-2151V and ARK-2121V boards call SwitchSIM, and other boards end
            // the program.
            if (init_HSPA() == 0)
            {
                init_HSPAInfo();
                panel_RSSI.Visible = true;
            }
            else
            {
                panel_RSSI.Visible = false;
                if (platform == "ARK-2151V" || platform == "ARK-2121V")
                {
                    SwitchSIM();
                }
                else
                {
                    System.Environment.Exit(System.Environment.ExitCode);
                }
            }
            try
            {
                // If this throws, SignalQuality keeps its previous value, 0 on first load, and the
                // auto dial check below then fails.
                SignalQuality = HSPA.EWF_HSPA_GetSignalQuality();
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.Message.ToString());
            }
            // Auto dial needs a usable signal (not 99 or 0) and a non-empty operator label. All
            // six dots are lit first because each connected poll in ShowConnectionSpeed dims only
            // one of them.
            if (gAutoDial == true && SignalQuality != 99 && SignalQuality != 0 && label_OperatorName.Text != "")
            {
                Pic_Dot_1.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                Pic_Dot_2.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                Pic_Dot_3.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                Pic_Dot_4.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                Pic_Dot_5.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                Pic_Dot_6.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                DialUpConnection();
                Button_Connect.Image = global::Jalvatec.Properties.Resources.Con_Con_off;
            }
            // timer_HideForm starts only after every load step, including a possible auto dial.
            this.timer_HideForm.Enabled = true;
        }


        /// <summary>
        /// Hides the main window of the first process named ESS. If no such process runs, the empty
        /// array makes MyApp[0] throw.
        /// </summary>
        private void HideESSForm()
        {
            Process[] MyApp = Process.GetProcessesByName("ESS");
            ctlMain.ShowWindow(MyApp[0].MainWindowHandle.ToInt32(), 0);

        }
        
        
        //讀取預設檔案
        private void LoadDefaultSetting()
        {
            // Cleared so nothing read here counts as a change; SaveDefaultSetting writes User.ini
            // only after this becomes true.
            gModifySetting = false;
            //***** Load Default Setting *****
            Ini.IniFile ini = new Ini.IniFile(IniPath); 
            
            //Server IP
            gServerIP = ini.IniReadValue("Info", "ServerIP");
            // A value read back as empty falls back to a default ping host.
            if (gServerIP == "")
                gServerIP = "www.google.com";
            this.textBox_ServerIP.Text = gServerIP;
            // Each flag is on only for the exact text "1". Any other value, or none, turns both
            // the field and its check box off.
            if (ini.IniReadValue("Info", "PingServer") == "1")
            {
                gPingServer = true;
                checkBox_ServerIP.Checked = true;
            }
            else
            {
                gPingServer = false;
                checkBox_ServerIP.Checked = false;
            }
            // When User.ini exists, it supplies the profile, dial number, user, password and APN.
            // AutoReDial, AutoDial and Log are still read from Default.ini, and the return at the
            // end skips the Default.ini branch below.
            if (System.IO.File.Exists(UserIniPath))
            {
                Ini.IniFile ini_ProfileSetting = new Ini.IniFile(UserIniPath);
                //User Name
                gUserName = ini_ProfileSetting.IniReadValue("Info", "UserName");
                gPassword = ini_ProfileSetting.IniReadValue("Info", "Password");
                if (ini.IniReadValue("Info", "AutoReDial") == "1")
                {
                    gAutoReDial = true;
                    checkBox_Redial.Checked = true;
                }
                else
                {
                    gAutoReDial = false;
                    checkBox_Redial.Checked = false;
                }
                if (ini.IniReadValue("Info", "AutoDial") == "1")
                {
                    gAutoDial = true;
                    checkBox_autodial.Checked = true;
                    // Only this branch greys the connect button for auto dial during loading; the
                    // Default.ini branch sets the check box alone.
                    Button_Connect.Image = global::Jalvatec.Properties.Resources.Con_Con_off;
                }
                else
                {
                    gAutoDial = false;
                    checkBox_autodial.Checked = false;
                }
                if (ini.IniReadValue("Info", "Log") == "1")
                {
                    gLog = true;
                    checkBox_Log.Checked = true;
                }
                else
                {
                    gLog = false;
                    checkBox_Log.Checked = false;
                }

                gProfilename = ini_ProfileSetting.IniReadValue("Info", "Profile");
                // Empty profile and dial number fall back to built-in defaults so later GPRS entry
                // and dial calls get non-empty values.
                if (gProfilename == "")
                    gProfilename = "Advantech";
                gPhoneNumber = ini_ProfileSetting.IniReadValue("Info", "PhoneNumber");
                if (gPhoneNumber == "")
                    gPhoneNumber = "*99#";
                this.label_Profile.Text = "Profile: " + gProfilename;
                this.label_UserSetting.Text = "UserSetting";
                this.textBox_NewProfileName.Text = gProfilename;
                this.textBox_NewPhoneNumber.Text = gPhoneNumber;
                this.textBox_NewPassword.Text = gPassword;
                this.textBox_NewUser.Text = gUserName;

                gAPN = ini_ProfileSetting.IniReadValue("Info", "APN");
                // An empty APN falls back to the text "internet" before it is shown for editing.
                if (gAPN == "")
                {
                    gAPN = "internet";
                }
                this.textBox_NewAPN.Text = gAPN;

                return;
            }
            // Fallback when no User.ini exists: the same keys come from Default.ini. init_HSPAInfo
            // may later replace the credentials, dial number and APN from APN.ini by operator
            // name.
            gUserName = ini.IniReadValue("Info", "UserName");
            gPassword = ini.IniReadValue("Info", "Password");
            if (ini.IniReadValue("Info", "AutoReDial") == "1")
            {
                gAutoReDial = true;
                checkBox_Redial.Checked = true;
            }
            else
            {
                gAutoReDial = false;
                checkBox_Redial.Checked = false;
            }
            if (ini.IniReadValue("Info", "AutoDial") == "1")
            {
                gAutoDial = true;
                checkBox_autodial.Checked = true;
            }
            else
            {
                gAutoDial = false;
                checkBox_autodial.Checked = false;
            }
            if (ini.IniReadValue("Info", "Log") == "1")
            {
                gLog = true;
                checkBox_Log.Checked = true;
            }
            else
            {
                gLog = false;
                checkBox_Log.Checked = false;
            }


            gProfilename = ini.IniReadValue("Info", "Profile");
            if (gProfilename == "")
                gProfilename = "Advantech";
            gPhoneNumber = ini.IniReadValue("Info", "PhoneNumber");
            if (gPhoneNumber == "")
                gPhoneNumber = "*99#";

            this.label_Profile.Text = "Profile: " + gProfilename;
            this.label_UserSetting.Text = "User Setting";
            this.textBox_NewProfileName.Text = gProfilename;
            this.textBox_NewPhoneNumber.Text = gPhoneNumber;
            this.textBox_NewPassword.Text = gPassword;
            this.textBox_NewUser.Text = gUserName;

            gAPN = ini.IniReadValue("Info", "APN");
            if (gAPN == "")
            {
                gAPN = "internet";
            }
            this.textBox_NewAPN.Text = gAPN;
        }

        /// <summary>
        /// Writes only to User.ini and only when gModifySetting is true. Once the file exists,
        /// LoadDefaultSetting reads it on the next start and init_HSPAInfo skips its APN.ini
        /// lookup; the dial flags are not part of this save.
        /// </summary>
        private void SaveDefaultSetting()
        {
            if (gModifySetting == true)
            {

                label28.Text = "APN: " + gAPN;
                this.label_Profile.Text = "Profile: " + gProfilename;
                this.label_UserSetting.Text = "User Setting";

                Ini.IniFile ini_ProfileSetting = new Ini.IniFile(UserIniPath);
                ini_ProfileSetting.IniWriteValue("Info", "APN", gAPN);   
                ini_ProfileSetting.IniWriteValue("Info", "Profile", gProfilename);  
                ini_ProfileSetting.IniWriteValue("Info", "PhoneNumber", gPhoneNumber); 
                ini_ProfileSetting.IniWriteValue("Info", "UserName", gUserName); 
                ini_ProfileSetting.IniWriteValue("Info", "Password", gPassword);
                ini_ProfileSetting.IniSaveSettings();
                
            }
        }

        private int init_HSPA()
        {
            // Starts at 1 so that an exception, such as the DLL failing to load, is returned as a
            // failure rather than 0.
            int result = 1;
            try
            {
                result = HSPA.EWF_HSPA_Init();
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Init HSPA Com fail!!");
                Console.WriteLine(Ex.Message.ToString());
            }

            // 5 and 6 end the program here; any other nonzero code goes back to the caller, which
            // decides by board.
            if (result == 5)
            {
                MessageBox.Show("Can't found any HSPA device!!");
                System.Environment.Exit(System.Environment.ExitCode);
            }
            if (result == 6)
            {
                MessageBox.Show("Init HSPA Com fail!!");
                System.Environment.Exit(System.Environment.ExitCode);
            }

            return result;
        }

        /// <summary>
        /// Brings the SIM to a usable state and fills the info labels in order: PIN unlock if
        /// asked, APN, operator, lock state, model, firmware and IMEI. It ends with one status poll
        /// and enables timer1. It also runs from the retry path in ShowConnectionSpeed, so every
        /// step repeats on each retry.
        /// </summary>
        unsafe private void init_HSPAInfo()
        {
            // Starts at 0, so a failed status read is handled as an unlocked SIM.
            ushort lock_status = 0;
            try
            {
                // Both results are ignored; an exception is only written to the console and init
                // carries on.
                HSPA.EWF_HSPA_InitSIM();
                HSPA.EWF_HSPA_SetUSTSMode(1);
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.Message.ToString());
            }

            //***************get Pin status*****************
            
            try
            {
                lock_status = HSPA.EWF_HSPA_GetPinStatus();
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Get Pin Status fail!!");
                Console.WriteLine(Ex.Message.ToString());
            }


            // Status 1 asks for the PIN, and Cancel ends the program. OK with an empty
            // HSPA.PinCode tries no unlock and leaves lock_status at 1, which none of the later
            // checks stop on.
            if (lock_status == 1)
            {
                EnterPinCode EnterPinCode_window = new EnterPinCode();
                System.Windows.Forms.DialogResult pinResult = EnterPinCode_window.ShowDialog();
                if (pinResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    System.Environment.Exit(System.Environment.ExitCode);
                }
                if (pinResult == System.Windows.Forms.DialogResult.OK)
                {
                    if (HSPA.PinCode != "")
                    {
                        byte[] temp = ACE.GetBytes(HSPA.PinCode);
                        // fixed pins the byte array so the native call gets a stable pointer for
                        // its whole duration.
                        fixed (byte* PinCode = temp)
                        {
                            try
                            {
                                // A rejected PIN ends the program after showing the remaining PIN1
                                // tries, so each start allows one attempt. An exception during the
                                // unlock also exits.
                                if (HSPA.EWF_HSPA_UnLockPin(PinCode) == false)
                                {
                                    HSPA.EWF_HSPA_GetPinRemaining(ref pin1, ref pin2, ref puk1, ref puk2);
                                    MessageBox.Show("Pin Code Error, you Still have " + pin1.ToString() + " times");
                                    System.Environment.Exit(System.Environment.ExitCode);
                                }
                                else
                                {
                                    lock_status = 0;
                                }
                            }
                            catch (Exception Ex)
                            {
                                Console.WriteLine(Ex.Message.ToString());
                                System.Environment.Exit(System.Environment.ExitCode);
                            }

                        }
                    }
                }
            }

            // Codes 2, 3 and 4 are refused outright.
            if (lock_status < 5 && lock_status > 1)
            {
                MessageBox.Show("Don't support PIN2 Code & PUK code!!");
                System.Environment.Exit(System.Environment.ExitCode);
            }

            // Code 5 gets one retry after 3 seconds, and any nonzero result then exits. A failed
            // second read also exits because lock_status is still 5.
            if (lock_status == 5)
            {
                System.Threading.Thread.Sleep(3000);
                try
                {
                    lock_status = HSPA.EWF_HSPA_GetPinStatus();
                }
                catch (Exception Ex)
                {
                    MessageBox.Show("Get Pin Status fail!!");
                    Console.WriteLine(Ex.Message.ToString());
                }

                if (lock_status >= 1)
                {
                    MessageBox.Show("SIM Busy, Please restart this AP again!!");
                    System.Environment.Exit(System.Environment.ExitCode);
                }
            }

            //************* Get APN *******************
            byte[] pbyName = new byte[20];
            // With no APN in the settings, it is read from the modem into the 20-byte buffer.
            // gModifySetting is raised so a later SaveDefaultSetting stores it.
            if (gAPN == "") 
            {
                try
                {
                    fixed (byte* str = pbyName)
                    {
                        HSPA.EWF_HSPA_GetAPN(str, pbyName.Length);
                    }
                }
                catch (Exception Ex)
                {
                    MessageBox.Show("Get APN  fail!!");
                    Console.WriteLine(Ex.Message.ToString());
                }
                gAPN = ACE.GetString(pbyName);
                gModifySetting = true;
            }
            
            // The text box is the source of the APN sent to the modem below, so gAPN and the modem
            // setting match at this point.
            this.textBox_NewAPN.Text = gAPN;
            this.label28.Text = "APN: " + gAPN;

            //************ Set APN ****************
            byte[] gbyApn = ACE.GetBytes(textBox_NewAPN.Text);
            // The APN goes to the modem as ASCII bytes pinned for the call; its result code is not
            // checked.
            try
            {
                fixed (byte* apn = gbyApn)
                {
                    HSPA.EWF_HSPA_SetAPN(apn);
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Set APN fail!!");
                Console.WriteLine(Ex.Message.ToString());
            }
            //*************************************

            //******** Get Operator Name **********
            fixed (byte* str = pbyName)
            {

                try
                {
                    // Here zero is the success code. A nonzero return switches the SIM on the
                    // ARK-2151V or ARK-2121V boards and changes nothing on other boards.
                    if (HSPA.EWF_HSPA_GetOperatorName(str, pbyName.Length) != 0)
                    {
                        if (platform == "ARK-2151V" || platform == "ARK-2121V")
                        {
                            SwitchSIM();
                        }
                    }
                    else
                    {
                        this.panel_RSSI.Visible = true;
                    }
                }
                catch (Exception Ex)
                {
                    MessageBox.Show("Get Operator Name fail!!");
                    Console.WriteLine(Ex.Message.ToString());
                }

            }
            // The operator name also acts as a state flag: an empty label means "not registered"
            // to both the auto dial check and the retry logic in ShowConnectionSpeed, so the
            // buffer's unused zero bytes are left out of it.
            this.label_OperatorName.Text = ACE.GetString(pbyName).TrimEnd('\0');

            //Modify 2010.01.15
            if (System.IO.File.Exists(UserIniPath) == false)
            {
                // With no User.ini, the operator name selects the APN.ini section that supplies
                // user, password, dial number and APN. This runs after EWF_HSPA_SetAPN above, so
                // the modem keeps the APN sent there; the profile name stays as loaded.
                Ini.IniFile ini_APN = new Ini.IniFile(APNIniPath);
                gUserName = ini_APN.IniReadValue(this.label_OperatorName.Text, "UserName");
                gPassword = ini_APN.IniReadValue(this.label_OperatorName.Text, "Password");
                gPhoneNumber = ini_APN.IniReadValue(this.label_OperatorName.Text, "PhoneNumber");
                gAPN = ini_APN.IniReadValue(this.label_OperatorName.Text, "APN");
                this.textBox_NewProfileName.Text = gProfilename;
                this.textBox_NewPhoneNumber.Text = gPhoneNumber;
                this.textBox_NewPassword.Text = gPassword;
                this.textBox_NewUser.Text = gUserName;
                this.textBox_NewAPN.Text = gAPN;
            }



            //******** SIM Card Lock ? ****************
            try
            {
                // true sets gLockSIM and false clears it, and LockSIMStatus is then called with
                // the flag as it stands. On an exception, gLockSIM keeps its earlier value.
                if (HSPA.EWF_HSPA_QueryPinStatus() == true)
                {
                    gLockSIM = true;
                }
                else
                {
                    gLockSIM = false;
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Query Pin Status fail!!");
                Console.WriteLine(Ex.Message.ToString());
            }
            LockSIMStatus();

            //************** Query Module ******************
            int model = 0;
            try
            {
                model = HSPA.EWF_HSPA_QueryModule();
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Query Module fail!!");
                Console.WriteLine(Ex.Message.ToString());
            }
            // Cleared on every run so only models 2 and 4 turn it on.
            gSupportVoice = false;
            if (model == 1)
            {
                label_ModelName.Text = "Model Name: EWM-C104";
            }
            else if (model == 2)
            {
                label_ModelName.Text = "Model Name: EWM-C106FTV";                
                gSupportVoice = true;
            }
            else if (model == 3)
            {
                label_ModelName.Text = "Model Name: EWM-C107";
            }
            else if (model == 4)
            {
                label_ModelName.Text = "Model Name: EWM-C109F";
                gSupportVoice = true;
            }
            // The phone page is offered only for a voice model on the ARK-2151V or ARK-2121V
            // boards.
            if (gSupportVoice == false)
            {
                button_phone.Visible = false;
            }
            else if (platform == "ARK-2151V" || platform == "ARK-2121V")
            {
                button_phone.Visible = true;
            }
            else
            {
                button_phone.Visible = false;
            }
            

            // A 200-byte buffer for the firmware text; the label shows it decoded as ASCII.
            byte[] temp_pbyVersion = new byte[200];

            //**************** Query FW Version **********
            fixed (byte* str = temp_pbyVersion)
            {
                try
                {
                    HSPA.EWF_HSPA_QueryFWVersion(str, temp_pbyVersion.Length);
                }
                catch (Exception Ex)
                {
                    MessageBox.Show("Query Firmware Version fail!!");
                    Console.WriteLine(Ex.Message.ToString());
                }
            }
            this.label_FWVersion.Text = "FW Version: " + ACE.GetString(temp_pbyVersion);

            //Modified for HW third release.
            //************* Query IMEI **************
            temp_pbyVersion = new byte[30];
            // A new 30-byte buffer is used so no firmware bytes remain in it when the module
            // writes its answer.
            try
            {
                fixed (byte* str = temp_pbyVersion)
                {
                    HSPA.EWF_HSPA_QueryIMSI(str, temp_pbyVersion.Length);
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Query IMSIfail!!");
                Console.WriteLine(Ex.Message.ToString());
            }
            this.label_IMSI.Text = "IMEI :" + ACE.GetString(temp_pbyVersion);


            try
            {
                // The result is ignored; only an exception is reported.
                HSPA.EWF_HSPA_SetDisplayCallInNumber();
            }
            catch (Exception Ex)
            {
                MessageBox.Show("Set Display CallIn Number fail!!");
                Console.WriteLine(Ex.Message.ToString());
            }
            
            // One status poll runs right away on the calling thread, and timer1 takes over polling
            // after that.
            ShowConnectionSpeed();
            timer1.Enabled = true;
        }

        /// <summary>
        /// Initialises SUSI and ends the program if that fails, then reads the board name into
        /// platform. If that read fails, platform stays unset.
        /// </summary>
        private void Init_SUSI()
        {
            UInt32 ret;
            const int SizeOfBsn = 64;

            // Initialize SUSI Library
            ret = Susi4.APIs.SusiLib.SusiLibInitialize();
            if (ret != Susi4.APIs.SusiStatus.SUSI_STATUS_SUCCESS)
            {
                MessageBox.Show(string.Format("SusiLibInitialize() failed. 0x{0:X8}", ret));
                System.Environment.Exit(System.Environment.ExitCode);
                return;
            }

            //Get board name
            StringBuilder bsn = new StringBuilder(SizeOfBsn);
            uint size = (uint)bsn.MaxCapacity;

            ret = Susi4.APIs.SusiBoard.SusiBoardGetStringA(Susi4.APIs.SusiStringDefinitionsA.SUSI_ID_BOARD_NAME_STR, bsn, ref size);
            if (ret == Susi4.APIs.SusiStatus.SUSI_STATUS_SUCCESS)
            {
                platform = bsn.ToString();            
            }


        }

        /// <summary>
        /// Each tick may start the status worker, reads the USTS event, and starts the signal
        /// worker at most once every three ticks.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            //初始化連線速率
            if (bShowConnectionSpeed == true)
            {
                // The flag is cleared before the start so later ticks skip RunWorkerAsync, which
                // throws while the worker is busy, until the flag is set true again.
                bShowConnectionSpeed = false;
                bkg_ShowConnectionSpeed.RunWorkerAsync();
            }

            //初始化USTS事件
            USTSEvent = HSPA.EWF_HSPA_QueryUSTSEvent();

            // Trace from 0: ticks leave globeCount at 1, 2, then 3. The next tick sees 3, starts
            // the signal worker if the last one finished, resets to 0 and increments to 1, and the
            // cycle repeats.
            if (globeCount >= 3)
            {
                if (bSignalQualityCompleted == true)
                {
                    bSignalQualityCompleted = false;
                    bkg_ShowSignal.RunWorkerAsync();
                }
                globeCount = 0;
            }
            globeCount++;
        }

        /// <summary>
        /// Maps SignalQuality to five bar images: 99 and values up to 8 give one bar, 9 to 13 two,
        /// 14 to 18 three, 19 to 22 four, and 23 and up five. CurrentMode picks the network icon
        /// for 6 and above, 5, and 4, and every lower value shares the last image.
        /// </summary>
        void ShowSignal()
        {
            //顯示訊號
            if (SignalQuality == 99)
            {
                panel_RSSI.BackgroundImage = global::Jalvatec.Properties.Resources.S1;
            }
            else if (SignalQuality > 22)
            {
                panel_RSSI.BackgroundImage = global::Jalvatec.Properties.Resources.S5;
            }
            else if (SignalQuality > 18)
            {
                panel_RSSI.BackgroundImage = global::Jalvatec.Properties.Resources.S4;
            }
            else if (SignalQuality > 13)
            {
                panel_RSSI.BackgroundImage = global::Jalvatec.Properties.Resources.S3;
            }
            else if (SignalQuality > 8)
            {
                panel_RSSI.BackgroundImage = global::Jalvatec.Properties.Resources.S2;
            }
            else
            {
                panel_RSSI.BackgroundImage = global::Jalvatec.Properties.Resources.S1;
            }

            if (CurrentMode >= 6)
            {
                pictureBox2.Image = global::Jalvatec.Properties.Resources.S_HSUPA;
            }
            else if (CurrentMode == 5)
            {
                pictureBox2.Image = global::Jalvatec.Properties.Resources.S_HSDPA;
            }
            else if (CurrentMode == 4)
            {
                pictureBox2.Image = global::Jalvatec.Properties.Resources.S_UMTS;
            }
            else
            {
                pictureBox2.Image = global::Jalvatec.Properties.Resources.S_GSM;
            }
        }

        /// <summary>
        /// Polls dial-up status once. A link with usable signal shows elapsed time and the dot
        /// animation. Otherwise gCount grows, and past 30 the method either re-initialises the
        /// modem when there is no operator or resets and may redial.
        /// </summary>
        void ShowConnectionSpeed()
        {
            //初始化ReceiveRate
            uint ConnectStatus = 0;
            uint ReceiveRate = 0;
            uint TotalTime = 0;
            uint TotalValue;
            uint hour, min, sec;

            // Stays 0 if the call throws, which the check below treats as no link.
            uint ApnStatus = 0;

            try
            {
                ApnStatus = HSPA.EWF_HSPA_DialUpStatus(ref ConnectStatus, ref ReceiveRate, ref TotalTime);
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.Message.ToString());
            }

            // An empty operator label marks an unregistered SIM; the connected branch below can
            // still overwrite this text with the elapsed time.
            if (label_OperatorName.Text == "")
            {
                label_Connect_Time.Text = "Get operators";
            }

            if (ApnStatus != 0 && SignalQuality != 99)
            {
                gConnect_Status = 1;
                // TotalTime is split as milliseconds. For example, 3725000 gives 3725 s, so hour
                // 1, min 62 % 60 = 2 and sec 5, shown as 01 : 02 : 05.
                TotalValue = TotalTime / 1000;

                sec = TotalValue % 60;
                min = TotalValue / 60 % 60;
                hour = TotalValue / 3600;

                label_Connect_Time.Text = String.Format("{0:00}", hour) + " : " + String.Format("{0:00}", min) + " : " + String.Format("{0:00}", sec);

                gCountConnect = 0;
                Button_Connect.Image = global::Jalvatec.Properties.Resources.Con_Con_off;
                Button_Disconnect.Image = global::Jalvatec.Properties.Resources.Con_Dis_on;
                
                Pic_Dot_1.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                Pic_Dot_2.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                Pic_Dot_3.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                Pic_Dot_4.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                Pic_Dot_5.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                Pic_Dot_6.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
                // All dots are lit and then the one matching globeCount is dimmed; for example,
                // globeCount 2 dims dot 3.
                if (globeCount == 0)
                {
                    Pic_Dot_1.Image = global::Jalvatec.Properties.Resources.Con_Dot_off;
                }
                else if (globeCount == 1)
                {
                    Pic_Dot_2.Image = global::Jalvatec.Properties.Resources.Con_Dot_off;
                }
                else if (globeCount == 2)
                {
                    Pic_Dot_3.Image = global::Jalvatec.Properties.Resources.Con_Dot_off;
                }
                else if (globeCount == 3)
                {
                    Pic_Dot_4.Image = global::Jalvatec.Properties.Resources.Con_Dot_off;
                }
                else if (globeCount == 4)
                {
                    Pic_Dot_5.Image = global::Jalvatec.Properties.Resources.Con_Dot_off;
                }
                else if (globeCount == 5)
                {
                    Pic_Dot_6.Image = global::Jalvatec.Properties.Resources.Con_Dot_off;
                }
                else if (globeCount == 6)
                {
                    Pic_Dot_1.Image = global::Jalvatec.Properties.Resources.Con_Dot_off;
                }
            }
            else
            {
                // Only the branches below clear gCount; a connected poll leaves it unchanged. The
                // first 30 polls without a link return here to give the modem time to connect.
                gCount++;
                if (gCount <= 30) //for auto establish network
                {
                    return;
                }
                if (gCount > 30)
                {
                    // No operator name but some signal means the SIM never registered, so the COM
                    // port is reopened and init runs again. gCount is cleared first, so the poll
                    // that init_HSPAInfo ends with returns at once, then set back to 30 so the
                    // next failed poll retries at once.
                    if (label_OperatorName.Text == "" && SignalQuality != 0)
                    {
                        label_Connect_Time.Text = "Get operators";
                        WriteModulePinLog(" Init SIM fail, retry...");
                        gCount = 0;
                        try
                        {
                            HSPA.EWF_HSPA_CloseComPort();
                        }
                        catch (Exception Ex)
                        {
                            MessageBox.Show("HSPA Close ComPort fail!!");
                            Console.WriteLine(Ex.Message.ToString());
                        }

                        try
                        {
                            if (init_HSPA() == 0)
                            {
                                init_HSPAInfo();
                            }
                        }
                        catch (Exception Ex)
                        {
                            MessageBox.Show("Init HSPA fail!!");
                            Console.WriteLine(Ex.Message.ToString());
                        }  
                        gCount = 30;
                        return;
                    }

                    // Reached past 30 counted polls when an operator exists or the signal is 0.
                    // Status and counter are reset before deciding whether to redial.
                    gConnect_Status = 0;
                    gCount = 0;
                    label_Connect_Time.Text = "00 : 00 : 00";

                    //Modify 2010.01.04
                    if (checkBox_Redial.Checked == true && SignalQuality != 99 && SignalQuality != 0)
                    {
                        Button_Connect.Image = global::Jalvatec.Properties.Resources.Con_Con_off;
                        Button_Disconnect.Image = global::Jalvatec.Properties.Resources.Con_Dis_off;
                        label_Connect_Time.Text = "Connecting...";
                        DialUpConnection();
                    }
                    else
                    {
                        Button_Connect.Image = global::Jalvatec.Properties.Resources.Con_Con_on;
                    }
                }
            }
        }

        //重置視窗
        void TurnOffFunctionButton()
        {
            // Hides every page and resets all five navigation images; each page button calls this
            // first, then shows its own page and image. timer_Call is stopped here, so it runs
            // only while the phone page is open.
            panel_3G.Visible = false;
            panel_Setting.Visible = false;
            panel_phone.Visible = false;
            timer_Call.Enabled = false;
            panel_ftp.Visible = false;
            panel_Site_Survey.Visible = false;

            this.button_3G.Image = global::Jalvatec.Properties.Resources.BCon_off;
            this.button_phone.Image = global::Jalvatec.Properties.Resources.BTel_off;
            this.button_setting.Image = global::Jalvatec.Properties.Resources.BSet_off;
            this.button_site_survey.Image = global::Jalvatec.Properties.Resources.BInfo_off;
            this.button_ftp.Image = global::Jalvatec.Properties.Resources.BFtp_off;
        }
        private void button_3G_Click(object sender, EventArgs e)
        {
            TurnOffFunctionButton();
            this.panel_3G.Visible = true;
            this.button_3G.Image = global::Jalvatec.Properties.Resources.BCon_on;
        }
        private void button_setting_Click(object sender, EventArgs e)
        {
            TurnOffFunctionButton();
            this.panel_Setting.Visible = true;
            this.button_setting.Image = global::Jalvatec.Properties.Resources.BSet_on;


            this.groupBox_Authenticatior.Visible = true;
            this.panel_NewAPN.Visible = false;
            this.panel_saved.Visible = false;
            this.panel_Modify_wirelessMode.Visible = false;
            this.panel_Lock_Pin.Visible = false;

            this.panel_NewProfile.Visible = false;
            this.panel_NewUserSetting.Visible = false;
            // The settings page opens on the Internet sub-page each time by calling its click
            // handler.
            button_Internet_Click(sender, e); //default load internet
        }
        private void button_phone_Click(object sender, EventArgs e)
        {
            TurnOffFunctionButton();
            this.panel_phone.Visible = true;
            timer_Call.Enabled = true;
            this.button_phone.Image = global::Jalvatec.Properties.Resources.BTel_On;
        }
        private void button_ftp_Click(object sender, EventArgs e)
        {
            TurnOffFunctionButton();
            this.panel_ftp.Visible = true;
            this.button_ftp.Image = global::Jalvatec.Properties.Resources.BFtp_on;
            
        }
        private void button_site_survey_Click(object sender, EventArgs e)
        {
            TurnOffFunctionButton();
            this.panel_Site_Survey.Visible = true;
            this.button_site_survey.Image = global::Jalvatec.Properties.Resources.BInfo_on;
        }

        /// <summary>
        /// Creates the GPRS entry from the current profile and dial number before a dial. It
        /// returns false on a zero return, with a message, or on an exception, without one.
        /// </summary>
        bool IniDialUpConnection()
        {
            bool result = false;
            string ProfileName = gProfilename;
            string PhoneNumber = gPhoneNumber;
            // Only null falls back here; LoadDefaultSetting already replaces empty values.
            if (ProfileName == null)
                ProfileName = "Advantech";
            if (PhoneNumber == null)
                PhoneNumber = "*99#";

            //******** Create GPRS Entry ***************
            try
            {
                if (HSPA.EWF_HSPA_CreateGPRSEntry(ProfileName, PhoneNumber) == 0)
                {
                    MessageBox.Show("Create GPRS Entry fail!!");
                    return result;
                }
            }
            catch (Exception)
            {
                return result;
            }

            result = true;
            return result;
        }
        /// <summary>
        /// Dials with the current g-fields after creating the GPRS entry; exceptions from the dial
        /// call are only logged.
        /// </summary>
        void DialUpConnection()
        {
            string ProfileName = gProfilename;
            string PhoneNumber = gPhoneNumber;
            string UserName = gUserName;
            string Password = gPassword;
            string Domain = "";

            // APN editing stays locked from here until the disconnect button enables it again,
            // including when the dial fails.
            textBox_NewAPN.Enabled = false;

            Button_Connect.Image = global::Jalvatec.Properties.Resources.Con_Con_off;
            Button_Disconnect.Image = global::Jalvatec.Properties.Resources.Con_Dis_off;


            // Nothing is dialed if the GPRS entry cannot be created, and both buttons keep the
            // greyed images set above.
            if (IniDialUpConnection() == false)
            {
                return;
            }

            try
            {
                // Zero means the dial failed, and an empty string goes in the last parameter. A
                // nonzero return sets gConnect_Status to 2, and the first connected poll in
                // ShowConnectionSpeed later sets it to 1.
                if (HSPA.EWF_HSPA_DialUpConnect(ProfileName, PhoneNumber, UserName, Password, Domain) == 0)
                {
                    label_Connect_Time.Text = "Connected fail";

                }
                else
                {
                    // With redial on, the connect button keeps the greyed image set above.
                    if (this.checkBox_Redial.Checked == false)
                    { Button_Connect.Image = global::Jalvatec.Properties.Resources.Con_Con_on; }

                    Button_Disconnect.Image = global::Jalvatec.Properties.Resources.Con_Dis_off;
                    gConnect_Status = 2;
                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.Message.ToString());
            }
        }

        /// <summary>
        /// Greys both buttons and shows a pending label before the call; exceptions are only
        /// logged.
        /// </summary>
        void DialUpDisConnection()
        {

            try
            {
                label_Connect_Time.Text = "Disconnect...";

                Button_Connect.Image = global::Jalvatec.Properties.Resources.Con_Con_off;
                Button_Disconnect.Image = global::Jalvatec.Properties.Resources.Con_Dis_off;

                // A zero return only changes the label; a nonzero one offers the connect button
                // again when redial is off.
                if (HSPA.EWF_HSPA_DialUpDisconnect() == 0)
                {
                    label_Connect_Time.Text = "Disconnected !!";
                }
                else
                {
                    if (this.checkBox_Redial.Checked == false)
                    { Button_Connect.Image = global::Jalvatec.Properties.Resources.Con_Con_on; }

                    Button_Disconnect.Image = global::Jalvatec.Properties.Resources.Con_Dis_off;
                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.Message.ToString());
            }
        }

        private void button_Connect_Click(object sender, EventArgs e)
        {
            // All six dots are lit before dialing; while connected, each poll dims one of them.
            Pic_Dot_1.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
            Pic_Dot_2.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
            Pic_Dot_3.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
            Pic_Dot_4.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
            Pic_Dot_5.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
            Pic_Dot_6.Image = global::Jalvatec.Properties.Resources.Con_Dot_on;
            DialUpConnection();
        }

        private void button_Disconnect_Click(object sender, EventArgs e)
        {
            // Enables the APN editing that DialUpConnection locked and clears the dots before
            // disconnecting.
            textBox_NewAPN.Enabled = true;
            Pic_Dot_1.Image = null;
            Pic_Dot_2.Image = null;
            Pic_Dot_3.Image = null;
            Pic_Dot_4.Image = null;
            Pic_Dot_5.Image = null;
            Pic_Dot_6.Image = null;
            DialUpDisConnection();
        }
    }
}
