using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Jalvatec;

namespace Tests
{
    /// <summary>
    /// Shows ctlMain in a form as ESS does, on a hardware file of its own for the stand-ins, and
    /// raises its controls' and timers' own events. Message boxes are answered OK and the PIN dialog with
    /// PinToEnter while they are open, and their texts kept in Messages.
    /// </summary>
    public sealed class Rig : IDisposable
    {
        public static readonly string Folder = CrossOS.CsPath(Application.StartupPath + @"\Plugins\Jalvatec");

        public const string Hardware = "modem=1\npin=1234\npin_lock=0\npin_tries=3\noperator=Example Mobile\n"
            + "signal=20\nmode=5\nmodel=2\nfirmware=1.00.05\nimsi=001010123456789\napn=internet\n"
            + "generation=0\nusts=0\nsurvey1=2,Example Mobile,EXMOBILE,00101,2\n"
            + "survey2=1,Sample Telecom,SAMPLE,00102,0\ncall=\nlink_drop=0\nboard=ARK-2151V\ngpio8=1\n";

        public readonly string HardwareFile = Path.GetTempFileName();
        public readonly List<string> Messages = new List<string>();
        public string PinToEnter = "";
        public ctlMain Main;
        private Form form;
        private Timer answering = new Timer();

        /// <summary>
        /// Starts from the default settings alone; each change is a key=value line of the
        /// hardware file.
        /// </summary>
        public Rig(params string[] changes)
        {
            Directory.CreateDirectory(Folder);
            foreach (string file in Directory.GetFiles(Folder))
                File.Delete(file);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Default.ini"), Path.Combine(Folder, "Default.ini"));
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            File.WriteAllText(HardwareFile, Hardware);
            Environment.SetEnvironmentVariable("HARDWARE_FILE", HardwareFile);
            Set(changes);
            answering.Interval = 100;
            answering.Tick += CloseDialogs;
            answering.Start();
        }

        /// <summary>
        /// Runs Program.Main in a process of its own and gives the lines it wrote.
        /// </summary>
        public static string[] StartAlone(params string[] changes)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "Tests.exe " + string.Join(" ", changes));
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process run = Process.Start(start))
            {
                string output = run.StandardOutput.ReadToEnd();
                run.WaitForExit();
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        public void Set(params string[] changes)
        {
            List<string> lines = File.ReadAllLines(HardwareFile).ToList();
            foreach (string change in changes)
            {
                string key = change.Substring(0, change.IndexOf('=') + 1);
                lines.RemoveAll(l => l.StartsWith(key));
                lines.Add(change);
            }
            File.WriteAllLines(HardwareFile, lines);
        }

        public string Get(string key)
        {
            return File.ReadAllLines(HardwareFile).First(l => l.StartsWith(key + "=")).Substring(key.Length + 1);
        }

        /// <summary>
        /// Shows a new ctlMain, which runs ctlMain_Load, and waits for the FTP test file. The
        /// timers are stopped so that only a test's own calls reach the modem.
        /// </summary>
        public ctlMain Start()
        {
            Close();
            Main = new ctlMain();
            form = new Form();
            form.ClientSize = Main.Size;
            form.Controls.Add(Main);
            form.Show();
            foreach (string timer in new[] { "timer1", "timer_Call", "timer_HideForm", "timer_PinTest" })
                Field<Timer>(timer).Enabled = false;
            Until(() => Field<bool>("bCreateFtpTestFile"));
            return Main;
        }

        public void Until(Func<bool> done, int seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
                Application.DoEvents();
        }

        /// <summary>
        /// Clicks a control as a user does: a Button through PerformClick, the picture boxes,
        /// panels and radio buttons that serve as buttons through their own OnClick.
        /// </summary>
        public void Click(string control)
        {
            Button button = Field<Control>(control) as Button;
            if (button != null)
                button.PerformClick();
            else
                Raise(control, "OnClick", EventArgs.Empty);
        }

        public void Tick(string timer)
        {
            Raise(timer, "OnTick", EventArgs.Empty);
        }

        /// <summary>
        /// One tick of timer1, waiting for the connection poll and the signal refresh it starts.
        /// </summary>
        public void Poll()
        {
            Tick("timer1");
            Until(() => Field<bool>("bShowConnectionSpeed") && Field<bool>("bSignalQualityCompleted"));
        }

        /// <summary>
        /// Raises an event of a control or timer of ctlMain through its protected On... method.
        /// </summary>
        public void Raise(string field, string method, EventArgs args)
        {
            object target = Field<object>(field);
            try
            {
                target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { args.GetType() }, null).Invoke(target, new object[] { args });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public T Field<T>(string name)
        {
            return (T)typeof(ctlMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
        }

        public string Text(string control)
        {
            return Field<Control>(control).Text;
        }

        public void Type(string control, string text)
        {
            Field<Control>(control).Text = text;
        }

        /// <summary>
        /// Today's module log, which WriteModulePinLog appends to.
        /// </summary>
        public string ModuleLog
        {
            get { return Field<string>("ModuleLogPath") + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt"; }
        }

        public string Setting(string file, string section, string key)
        {
            return new Ini.IniFile(Path.Combine(Folder, file)).IniReadValue(section, key);
        }

        private void CloseDialogs(object sender, EventArgs e)
        {
            foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
            {
                FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(open));
                    Console.WriteLine(Messages.Last());
                    open.DialogResult = DialogResult.OK;
                    open.Close();
                }
                else if (open is EnterPinCode)
                {
                    BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                    Messages.Add(((Control)typeof(EnterPinCode).GetField("label4", flags).GetValue(open)).Text);
                    ((Control)typeof(EnterPinCode).GetField("textBox_PinCode", flags).GetValue(open)).Text = PinToEnter;
                    typeof(EnterPinCode).GetMethod("button_pincode_OK_Click", flags).Invoke(open, new object[] { open, EventArgs.Empty });
                }
            }
        }

        private void Close()
        {
            if (form != null)
                form.Dispose();
        }

        /// <summary>
        /// The stand-in keeps its data link for the whole test run, so it is ended here.
        /// </summary>
        public void Dispose()
        {
            answering.Dispose();
            Close();
            HSPA.EWF_HSPA_DialUpDisconnect();
            Environment.SetEnvironmentVariable("HARDWARE_FILE", null);
            File.Delete(HardwareFile);
        }
    }

    public static class Program
    {
        /// <summary>
        /// Shows ctlMain on the hardware changes given, for the start-ups that end the program:
        /// each message box's text goes to standard output, and "Started" when the start-up ends.
        /// </summary>
        [STAThread]
        public static void Main(string[] changes)
        {
            using (Rig rig = new Rig(changes))
            {
                rig.Start();
                Console.WriteLine("Started");
            }
        }
    }
}
