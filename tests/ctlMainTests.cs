/*
 * Drives the main control through a Rig built from key=value strings. Each test starts the rig,
 * then clicks, types, polls and ticks timers, and checks control text, private fields, the
 * messages shown, INI settings in Rig.Folder and values read with Rig.Get. Rig.Set changes a key
 * while the rig runs, and Rig.StartAlone gives the messages of a start that ends the program.
 * Files written to Rig.Folder before Start act as saved settings, and a second Start on the same
 * rig reads back what the first one saved.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// This uses the same collection name as SusiTests, so xUnit runs the tests of both classes one
    /// after another, never in parallel.
    /// </summary>
    [Collection("Hardware file")]
    public class ctlMainTests
    {
        [Fact]
        public void StartUpUnlocksTheSimAndShowsTheModem()
        {
            // With pin_lock=1, start-up first shows the PIN prompt with three tries left.
            // PinToEnter is the PIN given to that prompt, and gLockSIM is still true after the
            // start.
            using (Rig rig = new Rig("pin_lock=1", "model=2", "board=ARK-2151V"))
            {
                // The section is named after the operator the rig reports by default, so its APN
                // and phone number fill the new APN and phone number boxes.
                File.WriteAllText(Path.Combine(Rig.Folder, "APN.ini"), "[Example Mobile]\nAPN=apn.example\nPhoneNumber=*98#\n");
                rig.PinToEnter = "1234";
                rig.Start();

                Assert.Equal("PinCode(3) :", rig.Messages[0]);
                Assert.Equal("Example Mobile", rig.Text("label_OperatorName"));
                Assert.Equal("Model Name: EWM-C106FTV", rig.Text("label_ModelName"));
                Assert.StartsWith("FW Version: 1.00.05", rig.Text("label_FWVersion"));
                Assert.StartsWith("IMEI :001010123456789", rig.Text("label_IMSI"));
                // Model 2 on an ARK-2151V shows the phone button, while the next test shows that
                // model 2 on an ARK-3500, or model 3 on an ARK-2121V, hides it.
                Assert.True(rig.Field<Control>("button_phone").Visible);
                Assert.Equal("apn.example", rig.Text("textBox_NewAPN"));
                Assert.Equal("*98#", rig.Text("textBox_NewPhoneNumber"));
                // The APN of the default settings went to the modem before the operator's was read.
                Assert.Equal("internet", rig.Get("apn"));
                Assert.True(rig.Field<bool>("gLockSIM"));
            }
        }

        [Fact]
        public void PhoneButtonOnlyForAVoiceModelOnASimSwitchingBoard()
        {
            using (Rig rig = new Rig("model=2", "board=ARK-3500"))
            {
                rig.Start();
                Assert.False(rig.Field<Control>("button_phone").Visible);
                // With no saved settings, the server box and the profile label show these start-up
                // values.
                Assert.Equal("www.google.com", rig.Text("textBox_ServerIP"));
                Assert.Equal("Profile: Advantech", rig.Text("label_Profile"));
            }
            // Each using block disposes its rig before the next one is built.
            using (Rig rig = new Rig("model=3", "board=ARK-2121V"))
            {
                rig.Start();
                Assert.Equal("Model Name: EWM-C107", rig.Text("label_ModelName"));
                Assert.False(rig.Field<Control>("button_phone").Visible);
            }
        }

        [Fact]
        public void ConnectShowsTheClockAndDisconnectEndsIt()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                rig.Click("Button_Connect");
                // Connect locks the APN box at once, but the clock text appears and
                // gConnect_Status becomes 1 only after a poll.
                Assert.False(rig.Field<Control>("textBox_NewAPN").Enabled);
                rig.Poll();
                // The pattern accepts any time in the first ten seconds, for example "00 : 00 :
                // 03", so a slow poll still passes.
                Assert.Matches(new Regex(@"^00 : 00 : 0\d$"), rig.Text("label_Connect_Time"));
                Assert.Equal(1, rig.Field<int>("gConnect_Status"));

                rig.Click("Button_Disconnect");
                // Disconnect replaces the clock with this text and unlocks the APN box again.
                Assert.Equal("Disconnected !!", rig.Text("label_Connect_Time"));
                Assert.True(rig.Field<Control>("textBox_NewAPN").Enabled);
            }
        }

        [Fact]
        public void ModemInitFailuresEndTheStartOrOpenTheSimHolderPage()
        {
            // modem=0 and com_port=0 each end the start with just the one message shown.
            Assert.Equal(new[] { "Can't found any HSPA device!!" }, Rig.StartAlone("modem=0"));
            Assert.Equal(new[] { "Init HSPA Com fail!!" }, Rig.StartAlone("com_port=0"));
            // No SIM in holder 1: a board that can't switch holders ends the program, one that can
            // opens the SIM holder page.
            Assert.Empty(Rig.StartAlone("sim1=0", "board=ARK-3500"));
            using (Rig rig = new Rig("sim1=0", "board=ARK-2151V"))
            {
                // Here the start shows the setting panel with the SIM holder group, hides the RSSI
                // panel and leaves the operator name empty.
                rig.Start();
                Assert.True(rig.Field<Control>("panel_Setting").Visible);
                Assert.True(rig.Field<Control>("groupBox1_SIM").Visible);
                Assert.False(rig.Field<Control>("panel_RSSI").Visible);
                Assert.Equal("", rig.Text("label_OperatorName"));
            }
        }

        [Fact]
        public void BusySimIsAskedAgainAfterAWait()
        {
            // sim_busy=10 ends the start with the busy message, while sim_busy=2 is waited out and
            // the start goes on to show the operator.
            Assert.Equal(new[] { "SIM Busy, Please restart this AP again!!" }, Rig.StartAlone("sim_busy=10"));
            using (Rig rig = new Rig("sim_busy=2"))
            {
                rig.Start();
                Assert.Equal("Example Mobile", rig.Text("label_OperatorName"));
            }
        }

        [Fact]
        public void DroppedLinkIsRedialledAfterThirtyPolls()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                rig.Field<CheckBox>("checkBox_Redial").Checked = true;
                rig.Click("Button_Connect");
                rig.Poll();
                // link_drop=1 is set only after the poll that showed the link, so the polls below
                // see a dropped link.
                rig.Set("link_drop=1");
                // The poll at start, before the link, counted as the first.
                for (int poll = 0; poll < 29; poll++)
                    rig.Poll();
                // The status stays 1 through all these polls, and only the poll after them, with
                // link_drop back at 0, sets it to 2, which goes with the Connecting... text.
                Assert.Equal(1, rig.Field<int>("gConnect_Status"));

                rig.Set("link_drop=0");
                rig.Poll();
                Assert.Equal(2, rig.Field<int>("gConnect_Status"));
                Assert.Equal("Connecting...", rig.Text("label_Connect_Time"));
            }
        }

        [Fact]
        public void ModemInitIsRetriedWhileNoOperatorIsRegistered()
        {
            using (Rig rig = new Rig("operator="))
            {
                rig.Start();
                Assert.Equal("", rig.Text("label_OperatorName"));
                string log = rig.ModuleLog;
                // Counts the retry lines written to the module log, and gives 0 while no log file
                // exists yet.
                Func<int> retries = () => File.Exists(log) ? Regex.Matches(File.ReadAllText(log), " Init SIM fail, retry...").Count : 0;
                // The poll at start counted as the first.
                for (int poll = 0; poll < 29; poll++)
                    rig.Poll();
                // Thirty polls, the one at start included, log no retry, and each of the next
                // three polls logs exactly one.
                Assert.Equal(0, retries());
                for (int poll = 1; poll <= 3; poll++)
                {
                    rig.Poll();
                    Assert.Equal(poll, retries());
                }

                // The two polls after the operator appears add one more retry in all, ending at
                // four, and the new name shows.
                rig.Set("operator=Late Operator");
                rig.Poll();
                rig.Poll();
                Assert.Equal("Late Operator", rig.Text("label_OperatorName"));
                Assert.Equal(4, retries());
            }
        }

        [Fact]
        public void EveryFourthTickLogsSignalModeAndTemperature()
        {
            using (Rig rig = new Rig("signal=25", "mode=6", "usts=1"))
            {
                rig.Start();
                // Checking the box also stores Log=1 under Info in Default.ini, as the last assert
                // checks.
                rig.Field<CheckBox>("checkBox_Log").Checked = true;
                string log = rig.ModuleLog;
                // Three ticks write no log. The line for the fourth tick is read only once
                // bSignalQualityCompleted is true, which Until waits for.
                for (int tick = 0; tick < 3; tick++)
                    rig.Tick("timer1");
                Assert.False(File.Exists(log));
                rig.Tick("timer1");
                rig.Until(() => rig.Field<bool>("bSignalQualityCompleted"));
                // Traced through the log line, signal=25 shows as 25, mode=6 as HSUPA and usts=1
                // as Warning.
                Assert.EndsWith(" SignalQuality : 25, Mode : HSUPA, Smart Temperature Supervisor : Warning", File.ReadAllText(log));
                Assert.Equal("1", rig.Setting("Default.ini", "Info", "Log"));
            }
        }

        [Fact]
        public void InternetSettingsAreSavedAndReadBackAtTheNextStart()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                // Each change is made with its modify button, typing, then its apply button, and
                // each apply gives one success message, in this order.
                rig.Click("button_setting");
                rig.Click("button_ModifyAPN");
                rig.Type("textBox_NewAPN", "web.example");
                rig.Click("button_NewAPN");
                rig.Click("button_Modify_Profile");
                rig.Type("textBox_NewProfileName", "Office");
                rig.Click("button_NewProfile");
                rig.Click("button_Modify_UserSetting");
                rig.Type("textBox_NewUser", "alice");
                rig.Type("textBox_NewPassword", "secret");
                rig.Type("textBox_NewPhoneNumber", "*99***1#");
                rig.Click("button_NewUserSetting");
                Assert.Equal(new[] { "Update APN Success", "Update Profile Success", "Update User Setting Success" }, rig.Messages);
                // The new APN reaches the modem, and the profile is written to User.ini.
                Assert.Equal("web.example", rig.Get("apn"));
                Assert.Equal("Office", rig.Setting("User.ini", "Info", "Profile"));

                // Starting again on the same rig reads back every value saved above.
                rig.Start();
                Assert.Equal("web.example", rig.Text("textBox_NewAPN"));
                Assert.Equal("Profile: Office", rig.Text("label_Profile"));
                Assert.Equal("alice", rig.Text("textBox_NewUser"));
                Assert.Equal("secret", rig.Text("textBox_NewPassword"));
                Assert.Equal("*99***1#", rig.Text("textBox_NewPhoneNumber"));
            }
        }

        [Fact]
        public void TooLongApnIsRefusedAndTheOldOneKept()
        {
            using (Rig rig = new Rig())
            {
                // User.ini holds the APN that must survive the refused change.
                File.WriteAllText(Path.Combine(Rig.Folder, "User.ini"), "[Info]\nAPN=internet\n");
                rig.Start();
                rig.Click("button_setting");
                rig.Click("button_ModifyAPN");
                // An APN of 99 characters is refused: the box goes back to the saved APN and the
                // modem's APN stays as it was.
                rig.Type("textBox_NewAPN", new string('a', 99));
                rig.Click("button_NewAPN");
                Assert.Equal("Please enter no more than 99 characters", rig.Messages[0]);
                Assert.Equal("internet", rig.Text("textBox_NewAPN"));
                Assert.Equal("internet", rig.Get("apn"));
            }
        }

        [Fact]
        public void OptionsAreSavedToTheDefaultAndUserSettings()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                // Options are split over two files: AutoDial and PingServer go to Default.ini,
                // ServerIP and AutoReDial go to User.ini, and User.ini gets no AutoDial.
                rig.Field<CheckBox>("checkBox_autodial").Checked = true;
                Assert.Equal("1", rig.Setting("Default.ini", "Info", "AutoDial"));
                // User.ini is replaced after the start with only a profile, and the later writes
                // keep it, as the profile shown at the next start proves.
                File.WriteAllText(Path.Combine(Rig.Folder, "User.ini"), "[Info]\nProfile=Office\n");
                rig.Type("textBox_ServerIP", "127.0.0.1");
                rig.Field<CheckBox>("checkBox_ServerIP").Checked = true;
                rig.Field<CheckBox>("checkBox_Redial").Checked = true;
                Assert.Equal("127.0.0.1", rig.Setting("User.ini", "Info", "ServerIP"));
                Assert.Equal("1", rig.Setting("User.ini", "Info", "AutoReDial"));
                Assert.Equal("1", rig.Setting("Default.ini", "Info", "PingServer"));
                Assert.Null(rig.Setting("User.ini", "Info", "AutoDial"));

                rig.Start();
                Assert.True(rig.Field<CheckBox>("checkBox_autodial").Checked);
                Assert.True(rig.Field<CheckBox>("checkBox_ServerIP").Checked);
                Assert.Equal("127.0.0.1", rig.Text("textBox_ServerIP"));
                Assert.Equal("Profile: Office", rig.Text("label_Profile"));
            }
        }

        [Fact]
        public void AutoDialConnectsAtStartWhenThereIsSignal()
        {
            using (Rig rig = new Rig())
            {
                Ini.IniFile ini = new Ini.IniFile(Path.Combine(Rig.Folder, "Default.ini"));
                // The value is written and saved before Start, so the start finds AutoDial=1.
                ini.IniWriteValue("Info", "AutoDial", "1");
                ini.IniSaveSettings();
                rig.Start();
                // With the default signal, auto-dial leaves the status at 2 right after start,
                // while with signal=99 below it stays 0.
                Assert.Equal(2, rig.Field<int>("gConnect_Status"));
            }
            using (Rig rig = new Rig("signal=99"))
            {
                Ini.IniFile ini = new Ini.IniFile(Path.Combine(Rig.Folder, "Default.ini"));
                ini.IniWriteValue("Info", "AutoDial", "1");
                ini.IniSaveSettings();
                rig.Start();
                Assert.Equal(0, rig.Field<int>("gConnect_Status"));
            }
        }

        [Fact]
        public void PingLogsNormalForAReachableServer()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                rig.Type("textBox_ServerIP", "127.0.0.1");
                rig.Field<CheckBox>("checkBox_ServerIP").Checked = true;
                rig.Tick("timer_PinTest");
                string log = rig.ModuleLog;
                rig.Until(() => File.Exists(log));
                Assert.EndsWith(" PING Server IP 127.0.0.1 Normal", File.ReadAllText(log));
            }
        }

        [Fact]
        public void UnreachableServerWithoutSignalDropsTheLink()
        {
            // With signal=0, each failed ping below clears the operator name and ends the
            // connection.
            using (Rig rig = new Rig("signal=0"))
            {
                rig.Start();
                rig.Field<CheckBox>("checkBox_ServerIP").Checked = true;
                string log = rig.ModuleLog;
                // A name that does not resolve, and an address of the reserved block, which no
                // ping reaches.
                foreach (string server in new[] { "nohost.invalid", "240.0.0.1" })
                {
                    // Each round connects anew, since the round before ended disconnected.
                    rig.Click("Button_Connect");
                    rig.Poll();
                    Assert.Matches(new Regex(@"^00 : 00 : 0\d$"), rig.Text("label_Connect_Time"));
                    rig.Type("textBox_ServerIP", server);
                    // The pings run on a worker thread: the window answers while they wait.
                    DateTime tick = DateTime.Now;
                    rig.Tick("timer_PinTest");
                    // The tick must return within a second even though the ping is still pending.
                    Assert.InRange((DateTime.Now - tick).TotalSeconds, 0, 1);
                    // A slow wait: under Mono each garbage collection starts a ping's timeout anew.
                    rig.Until(() => { System.Threading.Thread.Sleep(100); return File.Exists(log) && File.ReadAllText(log).EndsWith(server + " Fail"); }, 60);
                    Assert.EndsWith(" PING Server IP " + server + " Fail", File.ReadAllText(log));
                    Assert.Equal("", rig.Text("label_OperatorName"));
                    Assert.Equal("Disconnected !!", rig.Text("label_Connect_Time"));
                }
            }
        }

        [Fact]
        public void PinLockIsEnabledUnlockedAndChanged()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                rig.Click("button_setting");
                rig.Click("button_pincode");
                rig.Click("radioButton_EnablePinCode");
                // Enabling the lock shows the prompt with three tries, and applying the PIN sets
                // pin_lock to 1 and offers the unlock choice.
                Assert.Equal("PinCode(3) :", rig.Text("label4"));
                rig.Type("textBox_PinCode", "1234");
                rig.Click("button_ApplyPinCode");
                Assert.Equal("1", rig.Get("pin_lock"));
                Assert.True(rig.Field<Control>("radioButton_unLockPinCode").Visible);

                // Changing the PIN needs the current one and the new one typed twice, and the new
                // one becomes the SIM's PIN.
                rig.Click("radioButton_ChangePinCode");
                rig.Type("textBox_PinCode", "1234");
                rig.Type("textBox_NewPinCode", "4321");
                rig.Type("textBox_NewPinCodeAgain", "4321");
                rig.Click("button_ApplyPinCode");
                Assert.Equal("4321", rig.Get("pin"));

                // Unlocking now takes the changed PIN and sets pin_lock back to 0.
                rig.Click("radioButton_unLockPinCode");
                rig.Type("textBox_PinCode", "4321");
                rig.Click("button_ApplyPinCode");
                Assert.Equal("0", rig.Get("pin_lock"));
                Assert.Equal(new[] { "Lock Pin Success", "Change Code Success", "UnLock Pin Success" }, rig.Messages);
            }
        }

        [Fact]
        public void WrongPinsAreRefused()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                rig.Click("button_setting");
                rig.Click("button_pincode");
                rig.Click("radioButton_EnablePinCode");
                rig.Type("textBox_PinCode", "1234");
                rig.Click("button_ApplyPinCode");
                // Messages are cleared, so the list checked below starts with the first wrong
                // unlock.
                rig.Messages.Clear();
                rig.Click("radioButton_unLockPinCode");
                rig.Type("textBox_PinCode", "9999");
                rig.Click("button_ApplyPinCode");
                // A wrong PIN lowers the tries shown from 3 to 2.
                Assert.Equal("PinCode(2) ;", rig.Text("label4"));
                rig.Click("radioButton_unLockPinCode");
                // A three-digit PIN gives Error Format, and a new PIN typed twice differently
                // gives Change Code Fail and leaves the PIN as it was.
                rig.Type("textBox_PinCode", "123");
                rig.Click("button_ApplyPinCode");
                rig.Click("radioButton_ChangePinCode");
                rig.Type("textBox_PinCode", "1234");
                rig.Type("textBox_NewPinCode", "1111");
                rig.Type("textBox_NewPinCodeAgain", "2222");
                rig.Click("button_ApplyPinCode");
                Assert.Equal("1234", rig.Get("pin"));

                // The right PIN gives the tries back; once they run out no PIN is taken, and the
                // next start-up meets a SIM that wants its PUK.
                rig.Click("radioButton_unLockPinCode");
                rig.Type("textBox_PinCode", "1234");
                rig.Click("button_ApplyPinCode");
                Assert.Equal("3", rig.Get("pin_tries"));
                // Three wrong PINs use up the tries, so the fourth try fails even with the right
                // PIN, and pin_lock stays 0.
                foreach (string pin in new[] { "9999", "9999", "9999", "1234" })
                {
                    rig.Click("radioButton_EnablePinCode");
                    rig.Type("textBox_PinCode", pin);
                    rig.Click("button_ApplyPinCode");
                }
                Assert.Equal(new[] { "unlock fail", "Error Format", "Change Code Fail", "UnLock Pin Success", "Lock fail", "Lock fail", "Lock fail", "Lock fail" }, rig.Messages);
                Assert.Equal("0", rig.Get("pin_lock"));
                // pin_tries=0 at start ends the program with this one message.
                Assert.Equal(new[] { "Don't support PIN2 Code & PUK code!!" }, Rig.StartAlone("pin_tries=0"));

                KeyPressEventArgs letter = new KeyPressEventArgs('a'), digit = new KeyPressEventArgs('7'), backspace = new KeyPressEventArgs('\b');
                // The key filter marks a letter as handled, which drops it, and leaves digits and
                // backspace to reach the box.
                rig.Raise("textBox_PinCode", "OnKeyPress", letter);
                rig.Raise("textBox_PinCode", "OnKeyPress", digit);
                rig.Raise("textBox_PinCode", "OnKeyPress", backspace);
                Assert.True(letter.Handled);
                Assert.False(digit.Handled);
                Assert.False(backspace.Handled);
            }
        }

        [Fact]
        public void SavedSimHolderIsSetOnTheBoardAtStart()
        {
            using (Rig rig = new Rig("gpio8=1"))
            {
                // Holder=0 in the saved file selects the SIM2 choice, and the start sets gpio8
                // from 1 to 0 to match.
                File.WriteAllText(Path.Combine(Rig.Folder, "SIMHolder.ini"), "[SIM]\nHolder=0\n");
                rig.Start();
                Assert.Equal("0", rig.Get("gpio8"));
                Assert.True(rig.Field<RadioButton>("radioButton_SIM2").Checked);
                rig.Click("button_setting");
                rig.Click("button_pincode");
                // The PIN page also shows the SIM holder group.
                Assert.True(rig.Field<Control>("groupBox1_SIM").Visible);
            }
        }

        [Fact]
        public void WirelessModeIsSetAndShown()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                rig.Click("button_setting");
                rig.Click("button_WirelessMode");
                // Until waits for the mode query to complete before a choice is made.
                rig.Until(() => rig.Field<bool>("bQueryModeCompleted"));
                rig.Field<RadioButton>("radioButton_GSMMode").Checked = true;
                rig.Click("button_SetMode");
                // GSM sets generation 1, and WCDMA below sets 2.
                Assert.Equal("1", rig.Get("generation"));
                // Auto is checked first, so the next query proves that the GSM choice comes back
                // from the query rather than staying from the click.
                rig.Field<RadioButton>("radioButton_Auto").Checked = true;
                rig.Click("button_WirelessMode");
                rig.Until(() => rig.Field<bool>("bQueryModeCompleted"));
                Assert.True(rig.Field<RadioButton>("radioButton_GSMMode").Checked);
                rig.Field<RadioButton>("radioButton_WCDMAMode").Checked = true;
                rig.Click("button_SetMode");
                Assert.Equal("2", rig.Get("generation"));
            }
        }

        [Fact]
        public void KeypadBuildsTheNumberAndShowsAnIncomingCall()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                rig.Click("button_phone");
                rig.Click("button_PKOther");
                rig.Click("button_PK1");
                rig.Click("button_PKOther");
                rig.Click("button_PK5");
                rig.Click("button_PK9");
                rig.Click("button_PKx");
                // These presses build "+15" in the number box. Calling prefixes it with
                // ---Calling, and ending the call empties the box.
                Assert.Equal("+15", rig.Text("textBox_Call"));
                rig.Click("button_PK_Call");
                Assert.Equal("---Calling +15", rig.Text("textBox_Call"));
                rig.Click("button_PKEndCall");
                Assert.Equal("", rig.Text("textBox_Call"));

                rig.Set("call=5551234");
                // An incoming number shows on the call timer's next tick. After the box is cleared
                // and 2 is pressed, a tick leaves the typed 2 in place.
                rig.Tick("timer_Call");
                Assert.StartsWith("Call In Number:5551234", rig.Text("textBox_Call"));
                rig.Type("textBox_Call", "");
                rig.Click("button_PK2");
                rig.Tick("timer_Call");
                Assert.Equal("2", rig.Text("textBox_Call"));

                // The call is answered, then ended by the other side.
                rig.Click("button_PK_Call");
                rig.Tick("timer_Call");
                Assert.Equal("Connected", rig.Text("textBox_Call"));
                rig.Set("call=");
                rig.Tick("timer_Call");
                Assert.Equal("", rig.Text("textBox_Call"));
                // When the other side ends the call, the tick clears the box and oldStatus returns
                // to 0.
                Assert.Equal(0, rig.Field<int>("oldStatus"));
            }
        }

        [Fact]
        public void SiteSurveyListsTheOperatorsOrOffersToDisconnect()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                // Site survey lists one row for each operator, giving its state, name and network
                // type.
                rig.Click("button_site_survey");
                rig.Click("Button_FieldTry");
                DataGridView grid = rig.Field<DataGridView>("dataGridView1");
                Assert.Equal(3, grid.RowCount);
                // The grid indexer takes the column first, then the row.
                Assert.Equal(new object[] { "Currently Used", "Example Mobile", "WCDMA" }, new[] { grid[0, 0].Value, grid[1, 0].Value, grid[2, 0].Value });
                Assert.Equal(new object[] { "Available Also", "Sample Telecom", "GSM" }, new[] { grid[0, 1].Value, grid[1, 1].Value, grid[2, 1].Value });

                rig.Click("Button_Connect");
                rig.Poll();
                // With a connection up and survey2 cleared, the survey shows the disconnect panel
                // instead and keeps the three old rows. Disconnecting refreshes the grid to two
                // rows and ends the connection.
                rig.Set("survey2=");
                rig.Click("Button_FieldTry");
                Assert.True(rig.Field<Control>("panel_Field_Disconnect_Fixed").Visible);
                Assert.Equal(3, grid.RowCount);
                rig.Click("button_Fileld_disconnect");
                Assert.Equal(2, grid.RowCount);
                Assert.Equal("Disconnected !!", rig.Text("label_Connect_Time"));
            }
        }
    }
}
