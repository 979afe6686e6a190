/*
 * Drives the FTP page of ctlMain through Rig. WithServer runs a pyftpdlib server for one test on a
 * free loopback port and a fresh temporary root, and removes both afterwards. The first test runs
 * a two-loop transfer and checks the file sizes, status texts, log lines and speed labels. The
 * second test checks input validation and bad server names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, so the classes that share the
    /// HARDWARE_FILE variable cannot overlap.
    /// </summary>
    [Collection("Hardware file")]
    public class FtpTests
    {
        /// <summary>
        /// Runs the given test against a real FTP server on this machine, user "user", password
        /// "pass", serving a folder of its own.
        /// </summary>
        private static void WithServer(Action<string, string> test)
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(root);
            // Binding to port 0 lets the system pick a free port. The listener is stopped again so
            // the server can bind that port.
            TcpListener free = new TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // These are pyftpdlib options: -i for the interface, -p for the port, -w to allow
            // writes, -d for the served folder, and -u and -P for the login.
            Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d " + root + " -u user -P pass") { UseShellExecute = false, RedirectStandardError = true });
            try
            {
                // The server is polled up to 100 times, 100 ms apart, for about 10 s. If it never
                // answers, the test still runs and fails at its own asserts.
                for (int wait = 0; wait < 100; wait++)
                {
                    try { new TcpClient("127.0.0.1", port).Close(); break; }
                    catch (SocketException) { System.Threading.Thread.Sleep(100); }
                }
                // The address goes to the test as "host:port" because that is the form typed into
                // textBox_SrvIP.
                test("127.0.0.1:" + port, root);
            }
            finally
            {
                // The finally block kills the server and deletes its root even when an assert
                // inside the test fails.
                server.Kill();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void LoopTestUploadsDownloadsAndLogsEachLoop()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                WithServer((server, root) =>
                {
                    rig.Click("button_ftp");
                    rig.Type("textBox_SrvIP", server);
                    rig.Type("textBox_UserID", "user");
                    rig.Type("textBox_UserPWD", "pass");
                    rig.Type("textBox_Loop", "2");
                    List<string> status = new List<string>();
                    // Each status text is recorded as it changes, because the label's final text
                    // no longer shows the transfer sizes checked below.
                    rig.Field<Control>("label_Ftp_status").TextChanged += (sender, e) => status.Add(rig.Text("label_Ftp_status").Trim());
                    // The asserts follow the click with no wait, so both loops have finished by
                    // the time the click returns.
                    rig.Click("button_ftp_starttest");

                    Assert.Empty(rig.Messages);
                    // The KB figure uses integer division by 1000. A file of 2,500,000 bytes gives
                    // "Uploading 2500 KB", and 999 bytes gives 0 KB.
                    long size = new FileInfo(Path.Combine(Rig.Folder, "upload.txt")).Length;
                    Assert.Equal(size, new FileInfo(Path.Combine(root, "upload.txt")).Length);
                    // Every byte sent and received is counted, the first chunk too.
                    Assert.Equal("Uploading " + size / 1000 + " KB", status.FindLast(s => s.StartsWith("Uploading")));
                    Assert.Equal("Downloading " + size / 1000 + " KB", status.FindLast(s => s.StartsWith("Downloading")));
                    string[] log = File.ReadAllLines(Path.Combine(Rig.Folder, "Log.txt"));
                    // Two loops give two log lines.
                    Assert.Equal(2, log.Length);
                    Assert.All(log, line => Assert.Matches(@"  Loop =2 DL Speed= \d+KB/S, UpLoad Speed = \d+KB/S$", line));
                    long best = long.Parse(rig.Text("label_best_DWLoad")), worst = long.Parse(rig.Text("label_Worst_DWLoad"));
                    // The average must lie between the worst and the best download speed.
                    Assert.InRange(long.Parse(rig.Text("label_Ave_DWLoad")), worst, best);

                    rig.Click("Button_ftp_Result_OK");
                    // After the result is dismissed, the download-only test shows its status label
                    // with a KB count.
                    rig.Click("button_ftp_Download_Speed_Test");
                    Assert.Matches(@"^Downloading \d+ KB$", rig.Text("label_Ftp_status"));
                    Assert.True(rig.Field<Control>("label_Ftp_status").Visible);
                });
            }
        }

        [Fact]
        public void LoopTestNeedsAServerAndOneToNineLoops()
        {
            using (Rig rig = new Rig())
            {
                rig.Start();
                rig.Click("button_ftp");
                // An empty server name, then 10 loops, then an empty loop count are each rejected
                // before any transfer, giving the three messages asserted next.
                rig.Type("textBox_SrvIP", "");
                rig.Click("button_ftp_starttest");
                rig.Type("textBox_SrvIP", "127.0.0.1:1");
                rig.Type("textBox_Loop", "10");
                rig.Click("button_ftp_starttest");
                rig.Type("textBox_Loop", "");
                rig.Click("button_ftp_starttest");
                Assert.Equal(new[] { "Please give the ftp server name.", "Please enter value between 1~9", "Please enter value between 1~9" }, rig.Messages);
                // A rejected loop count leaves the box reset to "1", and no Log.txt is written.
                Assert.Equal("1", rig.Text("textBox_Loop"));
                Assert.False(File.Exists(Path.Combine(Rig.Folder, "Log.txt")));

                // A server name that makes no URI fails the transfers with their messages.
                rig.Type("textBox_SrvIP", "a b");
                rig.Click("button_ftp_starttest");
                // The loop count is back at 1 here, so the two messages come from a single loop.
                Assert.Equal(2, rig.Messages.FindAll(m => m.StartsWith("Invalid URI")).Count);
            }
        }
    }
}
