/*
 * Event handlers and background work for a user control that talks to a mobile network module
 * through HSPA calls. The dial keypad builds a number in textBox_Call and, once that text contains
 * "---Calling", also sends each digit to the module. Option check boxes set global flags and save
 * them to the INI file at IniPath, and to UserIniPath when that file exists. Each BackgroundWorker
 * pair reads module values into fields in DoWork, then shows them and raises a completion flag in
 * RunWorkerCompleted on the UI thread. Timers ping a server, append lines to a daily log file and
 * hide a form after a delay.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.IO.Ports;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32;

using Jalvatec;
using Ini;


using PluginInterface;

namespace Jalvatec
{
    public partial class ctlMain : UserControl
    {
        /// <summary>
        /// Appends the digit to textBox_Call, then sends the same digit as bytes to
        /// HSPA.EWF_HSPA_CallExtension, but only while the box text contains "---Calling". The
        /// fixed block pins the array so the pointer stays valid for the whole native call. Any
        /// exception is written to the console and the typed digit stays in the box.
        /// </summary>
        private unsafe void button_PK5_Click(object sender, EventArgs e)//"5"
        {
            textBox_Call.Text = textBox_Call.Text + "5";
            byte[] buffer = ACE.GetBytes("5");
            fixed (byte* p = buffer)
            {
                try
                {
                    if (textBox_Call.Text.Contains("---Calling"))
                        HSPA.EWF_HSPA_CallExtension(p, buffer.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message.ToString());
                }
            }

        }

        /// <summary>
        /// Same steps as button_PK5_Click, with the digit 6.
        /// </summary>
        private unsafe void button_PK6_Click(object sender, EventArgs e)//"6"
        {
            textBox_Call.Text = textBox_Call.Text + "6";
            byte[] buffer = ACE.GetBytes("6");
            fixed (byte* p = buffer)
            {
                try
                {
                    if (textBox_Call.Text.Contains("---Calling"))
                        HSPA.EWF_HSPA_CallExtension(p, buffer.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message.ToString());
                }
            }

        }

        /// <summary>
        /// Same steps as button_PK5_Click, with the digit 7.
        /// </summary>
        private unsafe void button_PK7_Click(object sender, EventArgs e)//"7"
        {
            textBox_Call.Text = textBox_Call.Text + "7";
            byte[] buffer = ACE.GetBytes("7");
            fixed (byte* p = buffer)
            {
                try
                {
                    if (textBox_Call.Text.Contains("---Calling"))
                        HSPA.EWF_HSPA_CallExtension(p, buffer.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Same steps as button_PK5_Click, with the digit 8.
        /// </summary>
        private unsafe void button_PK8_Click(object sender, EventArgs e)//"8"
        {
            textBox_Call.Text = textBox_Call.Text + "8";
            byte[] buffer = ACE.GetBytes("8");
            fixed (byte* p = buffer)
            {
                try
                {
                    if (textBox_Call.Text.Contains("---Calling"))
                        HSPA.EWF_HSPA_CallExtension(p, buffer.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Same steps as button_PK5_Click, with the digit 9.
        /// </summary>
        private unsafe void button_PK9_Click(object sender, EventArgs e)//"9"
        {
            textBox_Call.Text = textBox_Call.Text + "9";
            byte[] buffer = ACE.GetBytes("9");
            fixed (byte* p = buffer)
            {
                try
                {
                    if (textBox_Call.Text.Contains("---Calling"))
                        HSPA.EWF_HSPA_CallExtension(p, buffer.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Same steps as button_PK5_Click, with the digit 0.
        /// </summary>
        private unsafe void button_PK0_Click(object sender, EventArgs e)//"0"
        {
            textBox_Call.Text = textBox_Call.Text + "0";
            byte[] buffer = ACE.GetBytes("0");
            fixed (byte* p = buffer)
            {
                try
                {
                    if (textBox_Call.Text.Contains("---Calling"))
                        HSPA.EWF_HSPA_CallExtension(p, buffer.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Deletes the last character; an empty box is left as it is. Unlike the digit keys,
        /// nothing is sent to HSPA.
        /// </summary>
        private void button_PKx_Click(object sender, EventArgs e)//"<-"
        {
            if (textBox_Call.Text.Length > 0)
                textBox_Call.Text = textBox_Call.Text.Substring(0, textBox_Call.Text.Length - 1);

        }

        /// <summary>
        /// Adds "+" only when the box is empty, so "+" can only ever be the first character of the
        /// number.
        /// </summary>
        private void button_PKOther_Click(object sender, EventArgs e)//"+"
        {
            if (textBox_Call.Text == "")
                textBox_Call.Text = textBox_Call.Text + "+";
        }

                        
        /// <summary>
        /// Marks the Internet button as active and the pincode, wireless mode and about buttons as
        /// inactive, then shows only groupBox_Authenticatior.
        /// </summary>
        private void pictureBox13_Click(object sender, EventArgs e) //Status
        {
            button_Internet.BackgroundImage = Properties.Resources.BSe_Internet_on;
            button_pincode.Image = Properties.Resources.BSe_Lock_off;
            button_WirelessMode.Image = Properties.Resources.BSe_mode1_off;
            button_About.Image = Properties.Resources.BSe_About_off;

            groupBox_WirelessMode.Visible = false;
            groupBox_Authenticatior.Visible = true;
            groupBox1_pin1.Visible = false;
            groupBox1_SIM.Visible = false;
            groupBox_About.Visible = false;
            // The group box is moved and resized on every click, so its designer position does not
            // matter once this page is shown.
            groupBox_Authenticatior.Location = new Point(15, 90);
            groupBox_Authenticatior.Size = new Size(400, 300);

        }

        /// <summary>
        /// Closes the wireless mode panel and clears gSettingModify_Temp, which the APN, profile
        /// name and GSM mode change handlers set to true.
        /// </summary>
        private void button_Set_Wireless_Mode_Click(object sender, EventArgs e)
        {
            panel_Modify_wirelessMode.Visible = false;
            gSettingModify_Temp = false;

        }

        /// <summary>
        /// Closes the same panel as button_Set_Wireless_Mode_Click but leaves gSettingModify_Temp
        /// set.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            panel_Modify_wirelessMode.Visible = false;
  
        }


        /// <summary>
        /// Hides the FTP result panel and shows the start-test button again so that another test
        /// can be started.
        /// </summary>
        private void Button_ftp_Result_OK_Click(object sender, EventArgs e)
        {
            if (gStop == true)
            {
                gStop = true;
            }
            panel_ftp_Result.Visible = false;
            button_ftp_starttest.Visible = true;
        }

        private void panel_close_Click(object sender, EventArgs e)
        {

        }

        private void Panel_min_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each edit to the new APN, the new profile name or the GSM radio button marks the
        /// wireless settings as changed.
        /// </summary>
        private void textBox_NewAPN_TextChanged(object sender, EventArgs e)
        {
            gSettingModify_Temp = true;
        }

        private void textBox_NewProfileName_TextChanged(object sender, EventArgs e)
        {
            gSettingModify_Temp = true;
        }

        private void radioButton_GSMMode_CheckedChanged(object sender, EventArgs e)
        {
            gSettingModify_Temp = true;
        }

        private void picture_saved_OK_Click(object sender, EventArgs e)
        {
            panel_saved.Visible = false;
       }

        private void textBox_PinCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            int code = 0;
            //e.Handled = true only when a non-digit char other than Backspace is pressed
            e.Handled  = e.KeyChar != '\b' && !int.TryParse(e.KeyChar.ToString(), out code);
        }


        /// <summary>
        /// Runs on the worker thread, so it only stores SignalQuality and CurrentMode in fields;
        /// ShowSignal reads them later on the UI thread in bkg_ShowSignal_RunWorkerCompleted.
        /// </summary>
        private void bkg_ShowSignal_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                SignalQuality = HSPA.EWF_HSPA_GetSignalQuality();
                CurrentMode = HSPA.EWF_HSPA_QueryCurrentMode();//目前是3G or 2G
                // The log line is written here on the worker thread, using the values just read.
                if (gLog == true)
                {
                    WriteModuleLog();
                }
            }
            catch (Exception ex)
            {
                // When a query throws, the fields keep their earlier values, and the completed
                // handler still shows them.
                Console.WriteLine(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Appends one line with signal quality, network mode and temperature state to a log file.
        /// There is one file per calendar day, named from ModuleLogPath, an underscore, the
        /// yyyy-MM-dd date and ".txt".
        /// </summary>
        private void WriteModuleLog()
        {
            DateTime dt = System.DateTime.Now;
            string datetime = dt.ToString("yyyy-MM-dd HH:mm:ss");
            string date = dt.ToString("yyyy-MM-dd");

            string sMode;
            string sUSTSEvent;

            // Any mode from 6 up is logged as HSUPA, and any value below 4, negatives included, is
            // logged as GSM. For example, 5 gives "HSDPA" and 3 gives "GSM".
            if (CurrentMode >= 6)
            {
                sMode = "HSUPA";
            }
            else if (CurrentMode == 5)
            {
                sMode = "HSDPA";
            }
            else if (CurrentMode == 4)
            {
                sMode = "UMTS";
            }
            else
            {
                sMode = "GSM";
            }

            // Only 0, 1, 2 and 10 have names. Any other USTSEvent value, such as 3, is logged as
            // "Error".
            if (USTSEvent == 0)
            {
                sUSTSEvent = "Safe";
            }
            else if (USTSEvent == 1)
            {
                sUSTSEvent = "Warning";
            }
            else if (USTSEvent == 2)
            {
                sUSTSEvent = "Danger";
            }
            else if (USTSEvent == 10)
            {
                sUSTSEvent = "Shutdown";
            }
            else
            {
                sUSTSEvent = "Error";
            }

            try
            {
                // The text starts with a line break rather than ending with one, so the first line
                // of a new file is empty. Write failures are ignored so that logging never stops
                // the signal worker.
                File.AppendAllText(ModuleLogPath + "_" + date + ".txt", "\r\n" + datetime + " " + "SignalQuality" + " : " + SignalQuality + "," + " Mode" + " : " + sMode + "," + " Smart Temperature Supervisor" + " : " + sUSTSEvent);
                
                
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Writes the timestamp and status with no separator, so callers begin status with a space.
        /// Unlike WriteModuleLog it has no try/catch, so file errors reach the caller.
        /// </summary>
        private void WriteModulePinLog(string status)
        {
            DateTime dt = System.DateTime.Now;
            string datetime = dt.ToString("yyyy-MM-dd HH:mm:ss");
            string date = dt.ToString("yyyy-MM-dd");

            File.AppendAllText(ModuleLogPath + "_" + date + ".txt", "\r\n" + datetime + status);
        }


        /// <summary>
        /// ShowSignal runs before bSignalQualityCompleted is set, so the flag means the display has
        /// already been refreshed.
        /// </summary>
        private void bkg_ShowSignal_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ShowSignal();
            bSignalQualityCompleted = true;

        }

        /// <summary>
        /// A failed query leaves mode at its earlier value, so the completed handler selects from
        /// that value.
        /// </summary>
        private void bkg_QueryGenerationMode_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                mode = HSPA.EWF_HSPA_QueryGenerationMode();
            }
            catch (Exception)
            {
                MessageBox.Show("Query  Generation Mode fail!!");
            }
        }

        /// <summary>
        /// mode 1 selects WCDMA, 3 selects GSM, and any other value, such as 2, selects Auto.
        /// </summary>
        private void bkg_QueryGenerationMode_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (mode == 1)
            {
                radioButton_WCDMAMode.Checked = true;
            }
            else if (mode == 3)
            {
                // Checking this button raises radioButton_GSMMode_CheckedChanged, which sets
                // gSettingModify_Temp even though the user changed nothing.
                radioButton_GSMMode.Checked = true;
            }
            else
            {
                radioButton_Auto.Checked = true;
            }
            bQueryModeCompleted = true;
        }

        /// <summary>
        /// Refreshes the speed display on the UI thread before setting bShowConnectionSpeed.
        /// </summary>
        private void bkg_ShowConnectionSpeed_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ShowConnectionSpeed();
            bShowConnectionSpeed = true;
        }

        /// <summary>
        /// Creates the FTP upload file at sUpLoadFile by writing "1234567890" filesize / 10 times.
        /// With kb = 1000 that is 10,000 lines, and with a CRLF ending each line takes 12 bytes, so
        /// the file is 120,000 bytes.
        /// </summary>
        private void bkg_CreateFtpTestFile_DoWork(object sender, DoWorkEventArgs e)
        {
            int kb = 1000;
            int filesize = 100 * kb;
            try
            {
                // An existing file is reused as it is, whatever its size or content.
                if (File.Exists(sUpLoadFile))
                {
                    bCreateFtpTestFile = true;
                    return;
                }


                using (StreamWriter testFile = File.CreateText(sUpLoadFile))
                {
                    for (int i = 0; i < (filesize / 10); i++)
                    {
                        testFile.WriteLine("1234567890");
                    }
                    testFile.Close();
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Create ftp test file fail!!");
                bCreateFtpTestFile = false;
            }
        }

        /// <summary>
        /// The final flag depends only on whether the file exists now, so it replaces whatever
        /// value DoWork set.
        /// </summary>
        private void bkg_CreateFtpTestFile_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (File.Exists(sUpLoadFile))
            {
                bCreateFtpTestFile = true;
                return;
            }
            bCreateFtpTestFile = false;
        }

        /// <summary>
        /// Sets gPingServer and saves both the flag ("1" or "0") and the current server address.
        /// Each is written to the main INI file and, only if it already exists, to the user INI
        /// file.
        /// </summary>
        private void checkBox_ServerIP_CheckedChanged(object sender, EventArgs e)
        {
            IniFile ini = new IniFile(IniPath);
            if (this.checkBox_ServerIP.Checked == true)
            {
                gPingServer = true;

                ini.IniWriteValue("Info", "PingServer", "1");
                ini.IniWriteValue("Info", "ServerIP", textBox_ServerIP.Text);
                // The user INI file is never created here; the user file is saved before the main
                // one.
                if (File.Exists(UserIniPath))
                {
                    IniFile udini = new IniFile(UserIniPath);
                    udini.IniWriteValue("Info", "PingServer", "1");
                    udini.IniWriteValue("Info", "ServerIP", textBox_ServerIP.Text);

                    udini.IniSaveSettings();
                }

            }
            else
            {
                gPingServer = false;

                ini.IniWriteValue("Info", "PingServer", "0");
                ini.IniWriteValue("Info", "ServerIP", textBox_ServerIP.Text);
                if (File.Exists(UserIniPath))
                {
                    IniFile udini = new IniFile(UserIniPath);
                    udini.IniWriteValue("Info", "PingServer", "0");
                    udini.IniWriteValue("Info", "ServerIP", textBox_ServerIP.Text);

                    udini.IniSaveSettings();
                }
            }
            ini.IniSaveSettings();
        }

        /// <summary>
        /// Same saving pattern for AutoReDial. This handler alone of the check boxes also sets
        /// gModifySetting.
        /// </summary>
        private void checkBox_Redial_CheckedChanged(object sender, EventArgs e)
        {
            IniFile ini = new IniFile(IniPath);
            if (this.checkBox_Redial.Checked == true)
            {
                gAutoReDial = true;

                ini.IniWriteValue("Info", "AutoReDial", "1");
                if (File.Exists(UserIniPath))
                {
                    IniFile udini = new IniFile(UserIniPath);
                    udini.IniWriteValue("Info", "AutoReDial", "1");

                    udini.IniSaveSettings();
                }
            }
            else
            {
                gAutoReDial = false;

                ini.IniWriteValue("Info", "AutoReDial", "0");
                if (File.Exists(UserIniPath))
                {
                    IniFile udini = new IniFile(UserIniPath);
                    udini.IniWriteValue("Info", "AutoReDial", "0");

                    udini.IniSaveSettings();
                }
            }
            ini.IniSaveSettings();
            gModifySetting = true;
        }

        /// <summary>
        /// Same saving pattern for AutoDial, through gAutoDial.
        /// </summary>
        private void checkBox_autodial_CheckedChanged(object sender, EventArgs e)
        {
            IniFile ini = new IniFile(IniPath);
            if (this.checkBox_autodial.Checked == true)
            {
                gAutoDial = true;

                ini.IniWriteValue("Info", "AutoDial", "1");
                if (File.Exists(UserIniPath))
                {
                    IniFile udini = new IniFile(UserIniPath);
                    udini.IniWriteValue("Info", "AutoDial", "1");

                    udini.IniSaveSettings();
                }
            }
            else
            {
                gAutoDial = false;

                ini.IniWriteValue("Info", "AutoDial", "0");
                if (File.Exists(UserIniPath))
                {
                    IniFile udini = new IniFile(UserIniPath);
                    udini.IniWriteValue("Info", "AutoDial", "0");

                    udini.IniSaveSettings();
                }
            }
            ini.IniSaveSettings();
        }

        /// <summary>
        /// Same saving pattern for Log. gLog decides whether bkg_ShowSignal_DoWork writes a line to
        /// the module log.
        /// </summary>
        private void checkBox_Log_CheckedChanged(object sender, EventArgs e)
        {
            IniFile ini = new IniFile(IniPath);
            if (this.checkBox_Log.Checked == true)
            {
                gLog = true;

                ini.IniWriteValue("Info", "Log", "1");
                if (File.Exists(UserIniPath))
                {
                    IniFile udini = new IniFile(UserIniPath);
                    udini.IniWriteValue("Info", "Log", "1");

                    udini.IniSaveSettings();
                }
            }
            else
            {
                gLog = false;

                ini.IniWriteValue("Info", "Log", "0");
                if (File.Exists(UserIniPath))
                {
                    IniFile udini = new IniFile(UserIniPath);
                    udini.IniWriteValue("Info", "Log", "0");

                    udini.IniSaveSettings();
                }
            }
            ini.IniSaveSettings();
        }

        /// <summary>
        /// Counts ticks until gHideFormCount reaches 3, then hides the form and stops the timer.
        /// Starting from 0, ticks one to three raise the count to 3 and the fourth tick hides the
        /// form.
        /// </summary>
        private void timer_HideForm_Tick(object sender, EventArgs e)
        {
            if (gHideFormCount < 3)
            {
                gHideFormCount++;
                return;
            }
            HideESSForm();
            this.timer_HideForm.Enabled = false;
        }

        /// <summary>
        /// Returns true only when the reply status is Success; a timeout or an unreachable host
        /// gives false.
        /// </summary>
        public static bool PingHost(string nameOrAddress)
        {
            bool pingable = false;
            Ping pinger = new Ping();

            try
            {
                // Send is synchronous and blocks for up to its default 5 second timeout per
                // attempt. Only PingException and SocketException (a name that does not resolve)
                // are caught, so a null or empty name throws to the caller.
                PingReply reply = pinger.Send(nameOrAddress);
                pingable = reply.Status == IPStatus.Success;
            }

            catch (PingException)
            {
                // Discard PingExceptions and return false;
            }
            catch (SocketException)
            {
            }
            pinger.Dispose();

            return pingable;
        }


        /// <summary>
        /// The address is read here, on the UI thread, because the worker thread must not touch the
        /// text box.
        /// </summary>
        private void timer_PinTest_Tick(object sender, EventArgs e)
        {
            // The pings block for seconds each, so they run on a worker thread; the log and the
            // disconnect are handed back to this control's thread by Invoke.
            string server = textBox_ServerIP.Text;
            System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    if (gPingServer == true)
                    {
                        // A failed first ping leads to two more. The && stops at the first of
                        // these that succeeds, and in that case nothing is logged. If all three
                        // fail, up to about 15 seconds pass before the failure is logged.
                        if (!PingHost(server))
                        {
                            if (!PingHost(server) && !PingHost(server))
                            {
                                Invoke((MethodInvoker)delegate
                                {
                                    WriteModulePinLog(" PING Server IP " + server + " Fail");
                                    // The connection is dropped only when the signal quality is
                                    // also 99 or 0; a failed ping with signal present is logged
                                    // and nothing else happens.
                                    if (SignalQuality == 99 || SignalQuality == 0)
                                    {
                                        label_OperatorName.Text = "";

                                        DialUpDisConnection();
                                    }
                                });
                            }
                        }
                        else
                        {

                            Invoke((MethodInvoker)delegate
                            {
                                WriteModulePinLog(" PING Server IP " + server + " Normal");
                            });
                        }
                    }
                }
                catch (Exception)
                {
                    // Every exception, including log-file errors from WriteModulePinLog, which
                    // Invoke passes back, is swallowed so the timer keeps ticking.
                    ;
                }
            });
        }

        /// <summary>
        /// Saves the address to the main INI file only. The user INI file gets it only through
        /// checkBox_ServerIP_CheckedChanged.
        /// </summary>
        private void textBox_ServerIP_Leave(object sender, EventArgs e)
        {
            IniFile ini = new IniFile(IniPath);

            ini.IniWriteValue("Info", "ServerIP", textBox_ServerIP.Text);
            ini.IniSaveSettings();
        }

    }
}
