/*
 * Drives the settings, PIN, SIM, FTP speed-test, station-scan and phone-call pages of the control.
 * Button and timer handlers switch which panels are visible, and pass user input to the modem
 * through the HSPA methods as byte arrays pinned with fixed. The handlers share the control's
 * fields: gLockSIM, pin1 and the other attempt counters, gStop, oldStatus, StationInformation and
 * the g-prefixed setting strings. Settings edits store the new value in a field and then call
 * SaveDefaultSetting. The FTP test must run in a fixed order: ftp_Check, ftp_Screen_On,
 * ftp_testing, then ftp_Screen_Off.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Drawing.Design;
using System.IO.Ports;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Susi4.APIs;

using System.Net;


using System.Windows.Forms;
using System.Timers;

using System.Collections.Generic;


using PluginInterface;

namespace Jalvatec
{
    public partial class ctlMain : System.Windows.Forms.UserControl
    {
        #region button control

        /// <summary>
        /// Returns the settings page to a neutral state: all four tab buttons show their off
        /// images, and every group box and pop-up panel on the page is hidden. Each tab click
        /// handler below calls this first and then lights up only its own button and group.
        /// </summary>
        private void TurnOffSettingPage()
        {
            button_Internet.Image = global::Jalvatec.Properties.Resources.BSe_Internet_off;
            button_pincode.Image = global::Jalvatec.Properties.Resources.BSe_Lock_off;
            button_WirelessMode.Image = global::Jalvatec.Properties.Resources.BSe_mode1_off;
            button_About.Image = global::Jalvatec.Properties.Resources.BSe_About_off;

            groupBox_WirelessMode.Visible = false;
            groupBox_Authenticatior.Visible = false;
            groupBox1_pin1.Visible = false;
            groupBox1_SIM.Visible = false;
            groupBox_About.Visible = false;

            //Setting for APN
            panel_NewAPN.Visible = false;
            //setting for Profile name
            panel_NewProfile.Visible = false;
            //setting for User Name/ passward
            panel_NewUserSetting.Visible = false;
            panel_saved.Visible = false;
            panel_Modify_wirelessMode.Visible = false;
            panel_Lock_Pin.Visible = false;
        }

        private void button_Internet_Click(object sender, System.EventArgs e)
        {
            TurnOffSettingPage();
            // The off images were set by TurnOffSettingPage just above, so only this tab shows its
            // on image.
            this.button_Internet.Image = global::Jalvatec.Properties.Resources.BSe_Internet_on;
            this.groupBox_Authenticatior.Visible = true;
        }

        private void button_pincode_Click(object sender, System.EventArgs e)
        {
            TurnOffSettingPage();
            this.button_pincode.Image = global::Jalvatec.Properties.Resources.BSe_Lock_on;
            this.groupBox1_pin1.Visible = true;
            // The SIM group is shown only when platform equals one of the two strings checked
            // here; on any other platform the PIN tab shows only the PIN group.
            if (platform == "ARK-2151V" || platform == "ARK-2121V")
            {
                this.groupBox1_SIM.Visible = true;
            }
        }
        private void button_pincode_cancel_Click(object sender, System.EventArgs e)
        {
            // The panel closes without any modem call, and the radio button is unchecked so the
            // PIN page does not look as if enabling is still in progress.
            this.panel_Lock_Pin.Visible = false;
            radioButton_EnablePinCode.Checked = false;
        }

        private void button_WirelessMode_Click(object sender, System.EventArgs e)
        {
            TurnOffSettingPage();
            this.button_WirelessMode.Image = global::Jalvatec.Properties.Resources.BSe_mode1_on;
            this.groupBox_WirelessMode.Visible = true;
            // In debug-screen mode the tab is shown, but the modem is not queried.
            if (gdebugScreen == true)
                return ;

            // bQueryModeCompleted gates the background query. It is cleared before RunWorkerAsync,
            // so clicking again while it is false starts nothing. This matters because
            // BackgroundWorker.RunWorkerAsync throws if the worker is still busy.
            if (bQueryModeCompleted == true)
            {
                bQueryModeCompleted = false;
                bkg_QueryGenerationMode.RunWorkerAsync();
            }

        }

        private void button_About_Click(object sender, System.EventArgs e)
        {
            TurnOffSettingPage();
            this.button_About.Image = global::Jalvatec.Properties.Resources.BSe_About_on;
            this.groupBox_About.Visible = true;
        }
        #endregion

        #region Pin-code
        private void radioButton_DisablePinCode_Click(object sender, System.EventArgs e)
        {
            // This shows only the current-PIN field and hides the new-PIN pair.
            // button_ApplyPinCode_Click checks that pair's visibility to choose between
            // lock/unlock and change.
            label4.Visible = true;
            textBox_PinCode.Visible = true;

            label_NewPinCode.Visible = false;
            textBox_NewPinCode.Visible = false;
            Label_NewPinCodeAgain.Visible = false;
            textBox_NewPinCodeAgain.Visible = false;


            try
            {
                // pin1, pin2, puk1 and puk2 are all filled through ref, but only pin1 is shown in
                // the label.
                HSPA.EWF_HSPA_GetPinRemaining(ref pin1, ref pin2, ref puk1, ref puk2);
                label4.Text = "PinCode(" + pin1 + ") ;";
            }
            catch (Exception exc)
            {
                // If the query throws, label4 keeps its previous text, because the assignment
                // above it is skipped.
                MessageBox.Show("GetPinRemaining fail!!");
                Console.WriteLine(exc.Message.ToString());
            }



        }
        #endregion

        #region Wireless Mode
        private void button_SetMode_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The radio buttons map to modes 0, 1 and 2. The checks are independent ifs, so
                // with none checked no call is made.
                if (radioButton_Auto.Checked == true)
                    HSPA.EWF_HSPA_SetGenerationMode(0);
                if (radioButton_GSMMode.Checked == true)
                    HSPA.EWF_HSPA_SetGenerationMode(1);
                if (radioButton_WCDMAMode.Checked == true)
                    HSPA.EWF_HSPA_SetGenerationMode(2);
            }
            catch (Exception exc)
            {
                // One catch covers all three calls, so a failure gives a single message whichever
                // mode was chosen.
                MessageBox.Show("SetGenerationMode fail!!");
                Console.WriteLine(exc.Message.ToString());
            }
        }
        #endregion

        #region SIM
        /// <summary>
        /// The final TurnOffSettingPage call hides the authenticator group that was shown just
        /// above, so only the PIN and SIM groups stay visible.
        /// </summary>
        private void SwitchSIM()
        {
            TurnOffFunctionButton();
            this.panel_Setting.Visible = true;
            this.button_setting.Image = global::Jalvatec.Properties.Resources.BSet_on;
            this.groupBox_Authenticatior.Visible = true;

            panel_NewAPN.Visible = false;
            panel_saved.Visible = false;
            panel_Modify_wirelessMode.Visible = false;
            panel_Lock_Pin.Visible = false;
            panel_NewProfile.Visible = false;
            panel_NewUserSetting.Visible = false;

            TurnOffSettingPage();
            this.button_pincode.Image = global::Jalvatec.Properties.Resources.BSe_Lock_on;
            this.groupBox1_pin1.Visible = true;
            // The SIM group is shown here without the platform check that button_pincode_Click
            // applies.
            this.groupBox1_SIM.Visible = true;

        }
        #endregion

        #region Authenticator
        /// <summary>
        /// Each Modify button places its pop-up panel at (50, 100) with size 350x200. It also sets
        /// gModifySetting, which stays set even if the edit is later cancelled.
        /// </summary>
        private void button_ModifyAPN_Click(object sender, System.EventArgs e)
        {
            panel_NewAPN.Location = new System.Drawing.Point(50, 100);
            panel_NewAPN.Size = new System.Drawing.Size(350, 200);

            panel_NewAPN.Visible = true;
            gModifySetting = true;
        }

        private void button_Modify_UserSetting_Click(object sender, System.EventArgs e)
        {
            panel_NewUserSetting.Location = new System.Drawing.Point(50, 100);
            panel_NewUserSetting.Size = new System.Drawing.Size(350, 200);
            panel_NewUserSetting.Visible = true;
            gModifySetting = true;
        }
        private void button_Modify_Profile_Click(object sender, System.EventArgs e)
        {
            panel_NewProfile.Location = new System.Drawing.Point(50, 100);
            panel_NewProfile.Size = new System.Drawing.Size(350, 200);
            gModifySetting = true;
            panel_NewProfile.Visible = true;
        }
        private void button_NewAPN_Click(object sender, System.EventArgs e)
        {
            // Text shorter than 99 characters is accepted, for example 98 characters. At 99 or
            // more, the text box is restored from gAPN and nothing is sent to the modem.
            if (textBox_NewAPN.Text.Length < 99)
            {
                gModifySetting = true;
                // gAPN is assigned before the native call. If EWF_HSPA_SetAPN throws, gAPN still
                // holds the new text, but SaveDefaultSetting is skipped.
                gAPN = textBox_NewAPN.Text;
                gSettingModify_Temp = false;
                unsafe
                {
                    Byte[] arr;
                    arr = ACE.GetBytes(textBox_NewAPN.Text);

                    try
                    {
                        // fixed pins the byte array so the pointer passed to the modem stays valid
                        // for the duration of the call.
                        fixed (Byte* p = arr)
                        {
                            HSPA.EWF_HSPA_SetAPN(p);
                        }
                        // SaveDefaultSetting runs only after SetAPN returns without throwing, so a
                        // failed set is not persisted.
                        SaveDefaultSetting();
                        MessageBox.Show("Update APN Success");


                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("Set APN fail!!");
                        Console.WriteLine(exc.Message.ToString());
                    }


                }



            }
            else
            {
                textBox_NewAPN.Text = gAPN;
                MessageBox.Show("Please enter no more than 99 characters");

            }
            // The panel is closed on every path: success, failure or rejected length.
            panel_NewAPN.Visible = false;
        }

        private void button_Cancel_NewAPN_Click(object sender, System.EventArgs e)
        {
            panel_NewAPN.Visible = false;
            // Cancel clears gSettingModify_Temp but leaves gModifySetting as the Modify button set
            // it.
            gSettingModify_Temp = false;

        }

        private void button_NewProfile_Click(object sender, System.EventArgs e)
        {
            // The same length rule as the APN applies: under 99 characters is stored, otherwise
            // the box is reset from gProfilename. The profile name is only saved to settings and
            // is not sent to the modem.
            if (textBox_NewProfileName.Text.Length < 99)
            {
                gProfilename = textBox_NewProfileName.Text;
                gSettingModify_Temp = false;
                gModifySetting = true;
                SaveDefaultSetting();
                MessageBox.Show("Update Profile Success");
            }
            else
            {
                textBox_NewProfileName.Text = gProfilename;
                MessageBox.Show("Please enter no more than 99 characters");
            }

            panel_NewProfile.Visible = false;
        }

        /// <summary>
        /// Unlike the APN and profile handlers, this one has no length check. User name, password
        /// and phone number are copied as typed and saved together.
        /// </summary>
        private void button_NewUserSetting_Click(object sender, System.EventArgs e)
        {
            gModifySetting = true;
            gUserName = textBox_NewUser.Text;
            gPassword = textBox_NewPassword.Text;
            gPhoneNumber = textBox_NewPhoneNumber.Text;
            gSettingModify_Temp = false;
            SaveDefaultSetting();
            MessageBox.Show("Update User Setting Success");

            panel_NewUserSetting.Visible = false;

        }

        private void button_Cancel_Profile_Click(object sender, System.EventArgs e)
        {
            panel_NewProfile.Visible = false;
            gSettingModify_Temp = false;

        }

        private void button_Cancel_UserSetting_Click(object sender, System.EventArgs e)
        {
            panel_NewUserSetting.Visible = false;
            gSettingModify_Temp = false;
        }

        #endregion

        #region PIN

        /// <summary>
        /// Picks which PIN radio buttons are offered from gLockSIM. An unlocked SIM offers only
        /// Enable, and a locked SIM offers Unlock and Change. button_ApplyPinCode_Click calls this
        /// after each successful lock or unlock.
        /// </summary>
        private void LockSIMStatus()
        {
            if (gLockSIM == false)
            {
                radioButton_EnablePinCode.Visible = true;
                radioButton_unLockPinCode.Visible = false;
                radioButton_ChangePinCode.Visible = false;
            }
            else
            {
                radioButton_EnablePinCode.Visible = false;
                radioButton_unLockPinCode.Visible = true;
                radioButton_ChangePinCode.Visible = true;

            }

        }

        private void radioButton_EnablePinCode_Click(object sender, System.EventArgs e)
        {
            // This places the shared PIN panel at (52, 86) with size 352x279. The unlock and
            // change handlers use the same geometry, so all three modes open the panel in the same
            // spot.
            panel_Lock_Pin.Location = new System.Drawing.Point(52, 86);
            panel_Lock_Pin.Size = new System.Drawing.Size(352, 279);


            // Hiding the new-PIN pair is what later sends button_ApplyPinCode_Click down its
            // lock/unlock branch instead of the change branch.
            label_NewPinCode.Visible = false;
            Label_NewPinCodeAgain.Visible = false;
            textBox_NewPinCode.Visible = false;
            textBox_NewPinCodeAgain.Visible = false;

            try
            {
                HSPA.EWF_HSPA_GetPinRemaining(ref pin1, ref pin2, ref puk1, ref puk2);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Enable Pin Code fail!!");
                Console.WriteLine(exc.Message.ToString());
            }

            // This runs even when the query threw, so the label then shows whatever value pin1
            // held before.
            label4.Text = "PinCode(" + pin1 + ") :";
            pic_Pin.BackgroundImage = global::Jalvatec.Properties.Resources.BSe_LockPin;
            // The PIN box is emptied each time the panel opens, so a code typed earlier is not
            // reused.
            textBox_PinCode.Text = "";
            panel_Lock_Pin.Visible = true;
        }

        private void radioButton_unLockPinCode_Click(object sender, System.EventArgs e)
        {
            panel_Lock_Pin.Location = new System.Drawing.Point(52, 86);
            panel_Lock_Pin.Size = new System.Drawing.Size(352, 279);
            // Unlike the Enable handler, this checks its own radio button in code.
            radioButton_unLockPinCode.Checked = true;
            //Previous New Pin code
            label_NewPinCode.Visible = false;
            Label_NewPinCodeAgain.Visible = false;
            textBox_NewPinCode.Visible = false;
            textBox_NewPinCodeAgain.Visible = false;

            try
            {
                HSPA.EWF_HSPA_GetPinRemaining(ref pin1, ref pin2, ref puk1, ref puk2);
            }
            catch (Exception exc)
            {
                MessageBox.Show("UnLock Pin Code fail!!");
                Console.WriteLine(exc.Message.ToString());
            }

            label4.Text = "PinCode(" + pin1 + ") :";
            // Only the background picture tells the user whether the panel will lock or unlock.
            // The action actually taken is chosen from gLockSIM, not from which radio button was
            // clicked.
            pic_Pin.BackgroundImage = global::Jalvatec.Properties.Resources.BSe_UnLockPin;
            textBox_PinCode.Text = "";
            panel_Lock_Pin.Visible = true;
        }

        private void radioButton_ChangePinCode_Click(object sender, System.EventArgs e)
        {
            label4.Visible = true;
            textBox_PinCode.Visible = true;
            radioButton_ChangePinCode.Enabled = true;
            // Showing the new-PIN pair makes button_ApplyPinCode_Click take its change branch,
            // since that handler tests textBox_NewPinCodeAgain.Visible.
            label_NewPinCode.Visible = true;
            textBox_NewPinCode.Visible = true;
            Label_NewPinCodeAgain.Visible = true;
            textBox_NewPinCodeAgain.Visible = true;

            radioButton_ChangePinCode.Checked = true;


            try
            {
                HSPA.EWF_HSPA_GetPinRemaining(ref pin1, ref pin2, ref puk1, ref puk2);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Change Pin Code fail!!");
                Console.WriteLine(exc.Message.ToString());
            }

            label4.Text = "PinCode(" + pin1 + ") :";
            pic_Pin.BackgroundImage = global::Jalvatec.Properties.Resources.BSe_ChangePin;
            textBox_PinCode.Text = "";
            // All three PIN boxes are cleared, so the current, new and repeated codes must be
            // typed again each time.
            textBox_NewPinCode.Text = "";
            textBox_NewPinCodeAgain.Text = "";
            panel_Lock_Pin.Location = new System.Drawing.Point(52, 86);
            panel_Lock_Pin.Size = new System.Drawing.Size(352, 279);

            panel_Lock_Pin.Visible = true;
        }
        #endregion

        private void radioButton_SIM1_Click(object sender, System.EventArgs e)
        {
            // Nothing happens unless the user answers Yes. After Yes, the application restarts
            // even if the GPIO call fails or the platform is not one of the two checked.
            if (MessageBox.Show("Do you want to switch SIM and restart application?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                uint result;
                if (platform == "ARK-2151V" || platform == "ARK-2121V")
                {
                    // SIM1 passes level argument 1 and records Holder=1. SIM2 passes 0 and records
                    // Holder=0.
                    result = SusiGPIO.SusiGPIOSetLevel(8, 1, 1);
                    if (result != SusiStatus.SUSI_STATUS_SUCCESS)
                    {
                        MessageBox.Show(String.Format("SusiGPIOSetLevel() failed. (0x{0:X8})", result));
                    }
                    else
                    {
                        // The holder is written to the ini file at SIMHolderPath only after the
                        // GPIO call reports SUSI_STATUS_SUCCESS.
                        Ini.IniFile ini = new Ini.IniFile(SIMHolderPath);
                        ini.IniWriteValue("SIM", "Holder", "1");
                        ini.IniSaveSettings();
                    }
                }
                Application.Restart();
            }

        }
        private void radioButton_SIM2_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show("Do you want to switch SIM and restart application?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                uint result;
                if (platform == "ARK-2151V" || platform == "ARK-2121V")
                {
                    result = SusiGPIO.SusiGPIOSetLevel(8, 1, 0);
                    if (result != SusiStatus.SUSI_STATUS_SUCCESS)
                    {
                        MessageBox.Show(String.Format("SusiGPIOSetLevel() failed. (0x{0:X8})", result));
                    }
                    else
                    {
                        Ini.IniFile ini = new Ini.IniFile(SIMHolderPath);
                        ini.IniWriteValue("SIM", "Holder", "0");
                        ini.IniSaveSettings();
                    }
                }
                Application.Restart();
            }
        }



        private void button_ApplyPinCode_Click(object sender, System.EventArgs e)
        {
            unsafe
            {

                Byte[] arr;
                arr = ACE.GetBytes(textBox_PinCode.Text);

                // The visibility of the repeated-new-PIN box picks the branch. It is hidden after
                // the Enable or Unlock radio click and shown after the Change radio click.
                if (textBox_NewPinCodeAgain.Visible == false)
                {
                    // Lock and unlock require exactly 4 bytes from ACE.GetBytes, for example
                    // "1234". Any other length gives "Error Format" and closes the panel.
                    if (arr.Length == 4)
                    {
                        // gLockSIM chooses the action. If it is true, the PIN is disabled
                        // (unlock); if it is false, the PIN is enabled (lock).
                        if (gLockSIM == true)
                        {
                            try
                            {
                                fixed (Byte* p = arr)
                                {
                                    HSPA.EWF_HSPA_DisablePin(p);
                                }

                                // Success is judged by querying the status afterwards, not by a
                                // return value. After an unlock, a false status means the PIN is
                                // no longer required.
                                if (!HSPA.EWF_HSPA_QueryPinStatus())
                                {
                                    MessageBox.Show("UnLock Pin Success");
                                    gLockSIM = false;
                                    LockSIMStatus();
                                }
                                else
                                {
                                    MessageBox.Show("unlock fail");
                                    // After a failed unlock, the remaining-attempt count is
                                    // re-read so the label shows the reduced pin1.
                                    HSPA.EWF_HSPA_GetPinRemaining(ref pin1, ref pin2, ref puk1, ref puk2);
                                    label4.Text = "PinCode(" + pin1 + ") ;";

                                }

                                // The panel closes here, before the early return. If the disable
                                // call throws, this line is skipped and the panel stays open for
                                // another try.
                                panel_Lock_Pin.Visible = false;
                            }
                            catch (Exception exc)
                            {
                                MessageBox.Show("unlock fail");
                                Console.WriteLine(exc.Message.ToString());
                            }
                            // Returning here skips the shared panel hide at the end of the method.
                            return;

                        }
                        else
                            if (gLockSIM == false)
                            {
                                //Lock the SIM Card
                                try
                                {
                                    fixed (Byte* p = arr)
                                    {
                                        HSPA.EWF_HSPA_EnablePin(p);
                                    }

                                    // After a lock, a true status confirms that the PIN is now
                                    // required. gLockSIM and the visible radio buttons change only
                                    // in that case.
                                    if (HSPA.EWF_HSPA_QueryPinStatus() == true)
                                    {
                                        MessageBox.Show("Lock Pin Success");
                                        gLockSIM = true;
                                        LockSIMStatus();
                                    }
                                    else
                                        MessageBox.Show("Lock fail");
                                }
                                catch (Exception exc)
                                {
                                    MessageBox.Show("Lock fail");
                                    Console.WriteLine(exc.Message.ToString());
                                }


                            }
                    }
                    else
                    {
                        MessageBox.Show("Error Format");
                    }



                }
                else
                {
                    // In the change branch the 4-byte length check is not applied. The current,
                    // new and repeated codes are all passed to the modem as typed.
                    Byte[] arrNew;
                    Byte[] arrAgain;
                    arrNew = ACE.GetBytes(textBox_NewPinCode.Text);
                    arrAgain = ACE.GetBytes(textBox_NewPinCodeAgain.Text);

                    try
                    {
                        // All three arrays are pinned together so the three pointers stay valid
                        // during the single ChangePinCode call.
                        fixed (Byte* pNew = arrNew)
                        {
                            fixed (Byte* pAgain = arrAgain)
                            {
                                fixed (Byte* p = arr)
                                {
                                    // A return value of 0 counts as success. On success the
                                    // new-PIN fields are hidden, so the next Apply uses the
                                    // lock/unlock branch again.
                                    if (HSPA.EWF_HSPA_ChangePinCode(p, pNew, pAgain) != 0)
                                    {
                                        MessageBox.Show("Change Code Fail");
                                    }
                                    else
                                    {
                                        MessageBox.Show("Change Code Success");
                                        label_NewPinCode.Visible = false;
                                        textBox_NewPinCode.Visible = false;
                                        Label_NewPinCodeAgain.Visible = false;
                                        textBox_NewPinCodeAgain.Visible = false;
                                        radioButton_ChangePinCode.Checked = false;


                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("Change Code Fail!!");
                        Console.WriteLine(exc.Message.ToString());
                    }



                }

                // Lock, format-error and change outcomes all close the panel here. Only the unlock
                // branch returns before reaching this line.
                panel_Lock_Pin.Visible = false;


            }
        }

        #region FTP Speed Test

        /// <summary>
        /// Uploads the local file sUpLoadFile to the server as upload.txt and returns the number of
        /// bytes written. The caller divides this count by the elapsed milliseconds to get the
        /// speed.
        /// </summary>
        private int ftp_Upload_Test()
        {
            string strSrvIP = textBox_SrvIP.Text;
            string strSrvPath = textBox_SRVPath.Text;
            string strUserID = textBox_UserID.Text;
            string strUserPWD = textBox_UserPWD.Text;
            int totalByte = 0;
            FtpWebRequest ftp;
            FileInfo fileRequest = new FileInfo(sUpLoadFile);


            String sUploadUrl;
            if (strSrvPath == "")
                sUploadUrl = "ftp://" + strSrvIP + "/upload.txt";
            else
                sUploadUrl = "ftp://" + strSrvIP + @"/" + strSrvPath + "/upload.txt";

            int buffLength = 2048;
            byte[] buff = new byte[buffLength];
            int contentLen;

            // The file is opened before the try block, so only the transfer itself is covered by
            // the catch.
            FileStream fs = fileRequest.OpenRead();

            try
            {
                ftp = (FtpWebRequest)FtpWebRequest.Create(new Uri(sUploadUrl));
                ftp.Credentials = new NetworkCredential(strUserID, strUserPWD);
                ftp.KeepAlive = false;
                ftp.Method = WebRequestMethods.Ftp.UploadFile;
                ftp.UseBinary = true;
                // ContentLength is set to the full file size before the request stream is opened,
                // so the server is told the total up front.
                ftp.ContentLength = fileRequest.Length;

                Stream strm = ftp.GetRequestStream();
                // The file is read in 2048-byte chunks until Read returns 0. totalByte grows by
                // each chunk's actual size, so a last partial chunk is counted exactly.
                contentLen = fs.Read(buff, 0, buffLength);
                while (contentLen != 0)
                {
                    strm.Write(buff, 0, contentLen);
                    totalByte = totalByte + contentLen;
                    contentLen = fs.Read(buff, 0, buffLength);
                    // KB here means 1000 bytes: 5120 bytes shows as "Uploading 5 KB". Refresh
                    // repaints the label immediately, because the transfer runs on the UI thread
                    // and no paint messages are processed until it ends.
                    label_Ftp_status.Text = "Uploading " + System.Convert.ToString(totalByte / 1000) + " KB                  ";
                    label_Ftp_status.Enabled = true;
                    label_Ftp_status.Refresh();

                }
                strm.Close();
                fs.Close();
            }
            catch (Exception exc)
            {
                // A failure sets gStop, which ends the ftp_testing loop before its next pass. The
                // bytes sent so far are still returned.
                gStop = true;
                MessageBox.Show(exc.Message, "Upload Error");
            }
            finally
            {
                fs.Close();
            }
            return totalByte;
        }

        /// <summary>
        /// Downloads upload.txt, the same name ftp_Upload_Test writes, into the local file
        /// sDownLoadFile, which FileMode.Create replaces each time. Returns the byte count
        /// received.
        /// </summary>
        private int ftp_Download_Test()
        {
            string strSrvIP = textBox_SrvIP.Text;
            string strUserID = textBox_UserID.Text;
            string strUserPWD = textBox_UserPWD.Text;
            string strSrvPath = textBox_SRVPath.Text;
            int totalByte = 0;
            System.IO.FileStream fileSave = null;
            try
            {
                FtpWebRequest ftp;
                fileSave = new System.IO.FileStream(sDownLoadFile, System.IO.FileMode.Create);
                string sDownloadUrl;

                // The URL is built the same way as in the upload, so one test reads back the file
                // it has just uploaded.
                if (strSrvPath == "")
                    sDownloadUrl = "ftp://" + strSrvIP + "/upload.txt";
                else
                    sDownloadUrl = "ftp://" + strSrvIP + @"/" + strSrvPath + "/upload.txt";
                ftp = (FtpWebRequest)FtpWebRequest.Create(new Uri(sDownloadUrl));
                ftp.Method = WebRequestMethods.Ftp.DownloadFile;
                ftp.UseBinary = true;
                ftp.Credentials = new NetworkCredential(strUserID, strUserPWD);
                FtpWebResponse resp = (FtpWebResponse)ftp.GetResponse();
                Stream strm = resp.GetResponseStream();

                int bufferSize = 2048;
                byte[] buffer = new byte[bufferSize];

                int ret = strm.Read(buffer, 0, bufferSize);

                // Reading stops when Read returns 0, which marks the end of the response stream.
                while (ret > 0)
                {
                    fileSave.Write(buffer, 0, ret);
                    totalByte = totalByte + ret;
                    ret = strm.Read(buffer, 0, bufferSize);
                    label_Ftp_status.Text = "";
                    label_Ftp_status.Refresh();
                    label_Ftp_status.Text = "Downloading " + System.Convert.ToString(totalByte / 1000) + " KB                  ";
                    label_Ftp_status.Refresh();
                }

                strm.Close();
                fileSave.Close();
                resp.Close();
            }
            catch (Exception exc)
            {
                // As with the upload, a failure sets gStop and returns the partial byte count.
                gStop = true;
                MessageBox.Show(exc.Message);

            }
            finally
            {
                // fileSave stays null if the FileStream constructor threw, so the null check
                // guards the close.
                if (fileSave != null)
                    fileSave.Close();
            }
            return totalByte;
        }

        private void button_ftp_Download_Speed_Test_Click(object sender, System.EventArgs e)
        {
            int byteFiles;
            long timeSpan1, timeSpan2, slSpeed;
            // DateTime ticks are 100 ns each, so dividing the elapsed ticks by 10000 gives
            // milliseconds.
            timeSpan1 = System.DateTime.Now.Ticks;

            byteFiles = ftp_Download_Test();
            timeSpan2 = System.DateTime.Now.Ticks - timeSpan1;
            timeSpan2 = timeSpan2 / 10000;

            // Bytes per millisecond equals thousands of bytes per second, which the label reports
            // as KB. For example, 512000 bytes in 4000 ms gives 128.
            slSpeed = byteFiles / timeSpan2;

            label_Ftp_status.Text.Remove(0);
            label_Ftp_status.Text = "Downloading " + System.Convert.ToString(slSpeed) + " KB";
            // A loop test's ftp_Screen_Off hides the label, so it is shown again.
            label_Ftp_status.Visible = true;


        }

        /// <summary>
        /// Prepares the result panel for a run. The start button and all result labels are hidden,
        /// the status label and connecting picture are shown, and each is refreshed so it appears
        /// before the blocking test begins.
        /// </summary>
        private void ftp_Screen_On()
        {
            this.button_ftp_starttest.Visible = false;
            this.button_ftp_starttest.Refresh();

            label15.Visible = false;
            label17.Visible = false;
            label18.Visible = false;
            label19.Visible = false;
            label_best_Upload.Visible = false;
            label_Worst_Upload.Visible = false;
            label_ave_Upload.Visible = false;
            label13.Visible = false;
            label7.Visible = false;
            label6.Visible = false;
            label_download.Visible = false;
            label_best_DWLoad.Visible = false;
            label_Worst_DWLoad.Visible = false;
            label_Ave_DWLoad.Visible = false;
            this.Button_ftp_Result_OK.Visible = false;
            this.label_Ftp_status.Text = "Connectting";
            this.label_Ftp_status.Visible = true;

            this.pictureBox4.Image = global::Jalvatec.Properties.Resources.Con_Logo2;
            this.pictureBox4.Visible = true;


            this.panel_ftp_Result.Visible = true;
            this.panel_ftp_Result.Refresh();
            this.label_Ftp_status.Refresh();
            this.pictureBox4.Refresh();
            // gStop is reset here because a failed transfer in a previous run would otherwise
            // leave it true and make ftp_testing exit at once.
            gStop = false;
        }

        /// <summary>
        /// Reverses ftp_Screen_On once the test finishes. Result labels and the OK button come
        /// back, and the status label and picture are hidden.
        /// </summary>
        private void ftp_Screen_Off()
        {
            label15.Visible = true;
            label17.Visible = true;
            label18.Visible = true;
            label19.Visible = true;
            label_best_Upload.Visible = true;
            label_Worst_Upload.Visible = true;
            label_ave_Upload.Visible = true;
            label13.Visible = true;
            label7.Visible = true;
            label6.Visible = true;
            label_download.Visible = true;
            label_best_DWLoad.Visible = true;
            label_Worst_DWLoad.Visible = true;
            label_Ave_DWLoad.Visible = true;

            this.Button_ftp_Result_OK.Enabled = true;
            this.Button_ftp_Result_OK.Visible = true;
            this.pictureBox4.Visible = false;
            this.label_Ftp_status.Visible = false;
            this.Button_ftp_Result_OK.Image = global::Jalvatec.Properties.Resources.BOK;
            this.panel_ftp_Result.Refresh();
        }

        /// <summary>
        /// Runs the number of upload-then-download passes given in textBox_Loop. It tracks the
        /// lowest, highest and average speed for each direction, shows them in the result labels,
        /// and writes one log line per pass.
        /// </summary>
        private void ftp_testing()
        {


            string status;


            // The box is parsed as base 16. Because ftp_Check admits only 1 to 9, the hex and
            // decimal readings agree, so "7" gives 7 passes.
            int figures, loop = System.Convert.ToInt32(textBox_Loop.Text, 16);
            long uploadSpeed, downloadSpeed, timeSpan2, timeSpan1;
            // worst_Upload and worst_DLoad start at 10000 and only ever move down, so they end up
            // holding the lowest speed seen. best_Upload and best_DLoad start at 0 and move up to
            // the highest.
            long worst_Upload = 10000, best_Upload = 0, ave_Upload = 0, ave_Download = 0;
            long worst_DLoad = 10000, best_DLoad = 0;
            long uploadTotal = 0, downloadTotal = 0;


            // StreamWriter with a path overwrites the file, so the log holds only the latest run.
            TextWriter writer = new StreamWriter(CrossOS.CsPath(Application.StartupPath.ToString() + @"\Plugins\Jalvatec\Log.txt"));

            // requestedLoops keeps the pass count after loop counts down. The averages divide by
            // it.
            int requestedLoops = loop;

            // gStop is checked in the loop condition and again at the top of the body. A transfer
            // failure in one pass ends the run before the next pass starts.
            while (loop > 0 && (!gStop))
            {



                //ftp test
                //upload
                if (gStop)
                {
                    writer.Close();
                    return;

                }
                label_Ftp_status.Text.Remove(0);
                label_Ftp_status.Text = "Connectting";
                timeSpan1 = System.DateTime.Now.Ticks;

                figures = ftp_Upload_Test();

                timeSpan2 = System.DateTime.Now.Ticks - timeSpan1;
                timeSpan2 = timeSpan2 / 10000;
                // uploadSpeed is bytes per millisecond, the same KB-per-second figure as in the
                // single download test.
                uploadSpeed = figures / timeSpan2;


                //download
                timeSpan1 = System.DateTime.Now.Ticks;

                figures = ftp_Download_Test();

                timeSpan2 = System.DateTime.Now.Ticks - timeSpan1;
                timeSpan2 = timeSpan2 / 10000;
                downloadSpeed = figures / timeSpan2;



                // Worst and best are updated after both transfers of a pass, so each pass
                // contributes one upload and one download sample.
                if (worst_Upload > uploadSpeed)
                    worst_Upload = uploadSpeed;

                if (worst_DLoad > downloadSpeed)
                    worst_DLoad = downloadSpeed;

                if (best_Upload < uploadSpeed)
                    best_Upload = uploadSpeed;

                if (best_DLoad < downloadSpeed)
                    best_DLoad = downloadSpeed;

                uploadTotal = uploadTotal + uploadSpeed;
                downloadTotal = downloadTotal + downloadSpeed;

                // Dividing the running total by requestedLoops on every pass makes the shown
                // averages climb until the last pass. With 3 passes at 120, 90 and 60 KB/s, the
                // download average reads 40, 70, then 90.
                ave_Download = downloadTotal / requestedLoops;

                label_Ave_DWLoad.Text = System.Convert.ToString(ave_Download);
                label_Worst_DWLoad.Text = System.Convert.ToString(worst_DLoad);
                label_best_DWLoad.Text = System.Convert.ToString(best_DLoad);

                label_best_Upload.Text = System.Convert.ToString(best_Upload);
                label_Worst_Upload.Text = System.Convert.ToString(worst_Upload);
                label_ave_Upload.Text = System.Convert.ToString(uploadTotal / requestedLoops);

                // Each log line repeats the requested pass count, not the index of the current
                // pass, followed by that pass's two speeds.
                status = "Loop =" + System.Convert.ToString(requestedLoops) + " DL Speed= " + System.Convert.ToString(downloadSpeed) + "KB/S, UpLoad Speed = " + System.Convert.ToString(uploadSpeed) + "KB/S";
                writer.WriteLine(DateTime.Now.ToString("T") + "  " + status);

                // loop counts down to 0 while requestedLoops keeps the original value for the
                // averages and the log.
                loop--;
            }
            writer.Close();
        }

        /// <summary>
        /// Guards the loop test. It returns false when the server box is empty, when
        /// bCreateFtpTestFile is false (without a message), or when the pass count is out of range.
        /// </summary>
        private Boolean ftp_Check()
        {
            if (textBox_SrvIP.Text == "")
            {
                MessageBox.Show("Please give the ftp server name.");
                return false;
            }
            if (bCreateFtpTestFile == false)
                return false;
            int a;
            // Only 1 to 9 passes are allowed. Anything else resets the box to 1 and cancels the
            // run.
            // Digits alone pass, as ftp_testing parses the box again; anything else gives 0.
            int.TryParse(textBox_Loop.Text, System.Globalization.NumberStyles.None, null, out a);
            // NumberStyles.None rejects signs and spaces, so "-3" or " 3" leaves a at 0 and falls
            // into this reset.
            if (a <= 0 || a > 9)
            {
                textBox_Loop.Text = "1";
                MessageBox.Show("Please enter value between 1~9");
                return false;
            }
            return true;
        }

        private void button_Loop_test_Click(object sender, System.EventArgs e)
        {
            if (ftp_Check() == false)
                return;
            // The screen calls bracket the test, and all three run on the UI thread. The window
            // stays unresponsive, apart from the explicit Refresh calls, until ftp_Screen_Off
            // runs.
            ftp_Screen_On();
            ftp_testing();
            ftp_Screen_Off();

        }

        #endregion FTP Speed Test

        #region FIND STATION

        /// <summary>
        /// Fills grid row Number from the shared StationInformation struct, which
        /// HSPA.EWF_HSPA_GetFieldData has just filled. Column 0 holds the state text, 1 the long
        /// operator name, and 2 the mode.
        /// </summary>
        private void ShowFieldData(int Number)
        {

            // uState values 0 to 3 each have a text. Any other value leaves the cell as it was.
            if (StationInformation.uState == 0)
                dataGridView1[0, Number].Value = "UnKnown";
            if (StationInformation.uState == 1)
                dataGridView1[0, Number].Value = "Available Also";
            if (StationInformation.uState == 2)
                dataGridView1[0, Number].Value = "Currently Used";
            if (StationInformation.uState == 3)
                dataGridView1[0, Number].Value = "Un-Subscribed";
            dataGridView1[1, Number].Value = StationInformation.LongBaseOperaterName;
            // Only modes 0 and 2 are named. Any other mode leaves column 2 unchanged.
            if (StationInformation.Mode == 0)
                dataGridView1[2, Number].Value = "GSM";
            if (StationInformation.Mode == 2)
                dataGridView1[2, Number].Value = "WCDMA";


        }

        private void Button_FieldTry_Click(object sender, System.EventArgs e)
        {
            int Size = 0;
            // A scan is not started while gConnect_Status is 1 or in debug-screen mode. Instead
            // the disconnect prompt is shown, and its Disconnect button comes back here after
            // dropping the connection.
            if (gConnect_Status == 1 || gdebugScreen == true)
            {
                button_Field_cancel.Visible = true;
                button_Fileld_disconnect.Visible = true;
                panel_Field_Disconnect_Fixed.Visible = true;
                panel_Field_Disconnect_Fixed.Refresh();
                button_Field_cancel.Refresh();
                button_Fileld_disconnect.Refresh();
                return;
            }
            // The button is disabled and the scanning panel painted before the blocking query, so
            // the user sees that a scan is in progress.
            Button_FieldTry.Enabled = false;
            panel_Scanning.Visible = true;
            this.Refresh();

            try
            {
                // If the query throws, Size stays 0. The grid then gets one row and the loop below
                // does nothing.
                Size = HSPA.EWF_HSPA_QueryField();
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message.ToString());
            }

            dataGridView1.ReadOnly = false;
            // The grid gets one more row than the number of stations reported. For 4 stations,
            // rows 0 to 3 are filled and row 4 stays empty.
            dataGridView1.RowCount = Size + 1;
            dataGridView1.ColumnCount = 3;


            // Every call writes into the same StationInformation field, so ShowFieldData must run
            // before the next index overwrites it.
            for (int count = 0; count < Size; count++)
            {
                try
                {
                    HSPA.EWF_HSPA_GetFieldData(count, ref StationInformation);
                }
                catch (Exception exc)
                {
                    // The row is left empty rather than filled with the previous operator.
                    Console.WriteLine(exc.Message.ToString());
                    continue;
                }

                ShowFieldData(count);
            }
            // The grid is writable only while the cells are being filled and is read-only again
            // afterwards.
            dataGridView1.ReadOnly = true;

            label22.ForeColor = SystemColors.GradientInactiveCaption;

            Button_FieldTry.Enabled = true;
            panel_Scanning.Visible = false;
        }

        #endregion

        #region Disconnect


        /// <summary>
        /// After hanging up, gConnect_Status is set to 0 before calling the scan handler again.
        /// That lets the scan pass the connection guard and run straight away.
        /// </summary>
        private void button_Fileld_disconnect_Click(object sender, System.EventArgs e)
        {
            panel_Field_Disconnect_Fixed.Visible = false;
            this.Refresh();
            DialUpDisConnection();
            gConnect_Status = 0;
            Button_FieldTry_Click(sender, e);
        }

        private void button_Field_cancel_Click(object sender, System.EventArgs e)
        {
            // Cancel only closes the prompt. The connection and the grid are left as they were.
            panel_Field_Disconnect_Fixed.Visible = false;
        }
        #endregion
        #region Call Function


        /// <summary>
        /// Polls the modem's call status on each timer tick and updates textBox_Call only when the
        /// status changes. A status of 3 also hangs up the call.
        /// </summary>
        private void timer_Call_Tick(object sender, System.EventArgs e)
        {
            unsafe
            {
                int Status = 0;
                // A 16-byte buffer receives the caller's number.
                Byte[] arr = new Byte[16];
                try
                {
                    // If the status query throws, Status stays 0. This counts as a change only
                    // when oldStatus was not already 0.
                    Status = HSPA.EWF_HSPA_Call_Status();
                }
                catch (Exception exc)
                {
                    Console.WriteLine(exc.Message.ToString());
                }

                // The display changes only when the modem status differs from oldStatus, which
                // records the status last shown. Status 1 means incoming, 2 connected, 3 ended.
                if (oldStatus != Status)
                {
                    oldStatus = Status;
                    if (Status == 1)
                    {
                        fixed (Byte* p = arr)
                        {
                            try
                            {
                                HSPA.EWF_HSPA_GetCallInNumber(p, arr.Length);
                            }
                            catch (Exception exc)
                            {
                                Console.WriteLine(exc.Message.ToString());
                            }
                        }

                        // An empty first byte means no number was written into the buffer, so a
                        // generic ring text is shown instead.
                        if (arr[0] == 0)
                            textBox_Call.Text = "Ring....";
                        else
                            textBox_Call.Text = "Call In Number:" + ACE.GetString(arr);

                    }
                    else
                        if (Status == 2)
                            textBox_Call.Text = "Connected";
                        else
                            if (Status == 3)
                            {
                                // For example, statuses 1, 1, 2, 3 over four ticks show the number
                                // once, skip the repeat, show "Connected", then clear the box and
                                // hang up.
                                textBox_Call.Text = "";

                                try
                                {
                                    HSPA.EWF_HSPA_Call_HangUp();
                                }
                                catch (Exception exc)
                                {
                                    Console.WriteLine(exc.Message.ToString());
                                }

                                // oldStatus is reset to 0 after the hang-up, so a later incoming
                                // call at status 1 counts as a change and is shown.
                                oldStatus = 0;
                            }

                }//end if
            }

        }

        private void button_PK_Call_Click(object sender, System.EventArgs e)
        {
            unsafe
            {
                Byte[] arr;
                // Whatever the text box holds is dialled, so the digit buttons must be used to
                // build the number before pressing Call.
                arr = ACE.GetBytes(textBox_Call.Text);
                fixed (Byte* p = arr)
                {
                    try
                    {
                        HSPA.EWF_HSPA_Call(p, arr.Length);
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.Message.ToString());
                    }
                }
                // The "---Calling" prefix marks an active outgoing call. The digit buttons look
                // for this text before sending each digit to the modem.
                textBox_Call.Text = "---Calling " + textBox_Call.Text;
            }

        }

        private void button_PKEndCall_Click(object sender, System.EventArgs e)
        {
            try
            {
                HSPA.EWF_HSPA_Call_HangUp();
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message.ToString());
            }

            // Clearing the box also removes the "---Calling" marker, so later digit presses only
            // build a new number.
            textBox_Call.Text = "";

        }

        /// <summary>
        /// Each digit button appends its digit to the text box. During a call it also sends that
        /// single digit through EWF_HSPA_CallExtension. For example, after "123" and Call the box
        /// reads "---Calling 123", and pressing 1 makes it "---Calling 1231" and sends "1".
        /// </summary>
        private void button_PK1_Click(object sender, System.EventArgs e)
        {
            unsafe
            {
                textBox_Call.Text = textBox_Call.Text + "1";
                Byte[] arr;
                arr = ACE.GetBytes("1");
                fixed (Byte* p = arr)
                {
                    try
                    {

                        // Before a call the marker is absent, so the digit only builds the number
                        // to be dialled.
                        if (textBox_Call.Text.Contains("---Calling"))
                        {

                            HSPA.EWF_HSPA_CallExtension(p, arr.Length);
                        }
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.Message.ToString());
                    }


                }
            }
        }

        /// <summary>
        /// Same pattern as the 1 button: the digit 2 is appended, and it is sent to the modem only
        /// while "---Calling" is in the box.
        /// </summary>
        private void button_PK2_Click(object sender, System.EventArgs e)
        {
            unsafe
            {
                textBox_Call.Text = textBox_Call.Text + "2";

                Byte[] arr;
                arr = ACE.GetBytes("2");
                fixed (Byte* p = arr)
                {
                    try
                    {

                        if (textBox_Call.Text.Contains("---Calling"))
                        {

                            HSPA.EWF_HSPA_CallExtension(p, arr.Length);
                        }
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.Message.ToString());
                    }

                }


            }
        }

        /// <summary>
        /// Same pattern for digit 3: append it, and send it through CallExtension only during a
        /// call.
        /// </summary>
        private void button_PK3_Click(object sender, System.EventArgs e)
        {
            unsafe
            {
                textBox_Call.Text = textBox_Call.Text + "3";
                Byte[] arr;
                arr = ACE.GetBytes("3");
                fixed (Byte* p = arr)
                {
                    try
                    {

                        if (textBox_Call.Text.Contains("---Calling"))
                        {

                            HSPA.EWF_HSPA_CallExtension(p, arr.Length);
                        }
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.Message.ToString());
                    }

                }
            }
        }

        /// <summary>
        /// Same pattern for digit 4: append it, and send it through CallExtension only during a
        /// call.
        /// </summary>
        private void button_PK4_Click(object sender, System.EventArgs e)
        {
            unsafe
            {
                textBox_Call.Text = textBox_Call.Text + "4";
                Byte[] arr;
                arr = ACE.GetBytes("4");
                fixed (Byte* p = arr)
                {
                    try
                    {
                        if (textBox_Call.Text.Contains("---Calling"))
                        {

                            HSPA.EWF_HSPA_CallExtension(p, arr.Length);
                        }
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc.Message.ToString());
                    }

                }
            }
        }



        #endregion




    }

}
