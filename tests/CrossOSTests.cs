/*
 * Checks CrossOS on a Linux machine. Backslash paths are turned into forward-slash paths, and
 * directories are created from such paths. SUSIDebug and Debug both write to the console.
 */
using System;
using System.IO;
using Jalvatec;
using Xunit;

namespace Tests
{
    public class CrossOSTests
    {
        [Fact]
        public void PathsAndPlatformFollowThisSystem()
        {
            // These asserts hold only on Linux, so this test fails on Windows.
            Assert.True(CrossOS.IsLinux());
            Assert.False(CrossOS.IsWindows());
            Assert.False(CrossOS.IsWindows7());
            Assert.Equal("Plugins/Jalvatec/Log.txt", CrossOS.CsPath(@"Plugins\Jalvatec\Log.txt"));

            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Assert.True(CrossOS.CreateDirectory(root + @"\a\b").Exists);
            Assert.True(Directory.Exists(Path.Combine(root, "a", "b")));
            Directory.Delete(root, true);
        }

        [Fact]
        public void DebugWritersPrintTheMessage()
        {
            // Console output is captured and restored in finally, so a throwing call cannot leave
            // later tests writing into this StringWriter.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                CrossOS.SUSIDebug("watchdog set");
                CrossOS.Debug("plain");
            }
            finally
            {
                Console.SetOut(console);
            }
            // SUSIDebug prefixes the message with "DEBUG:" and adds " - File: ", while Debug
            // writes the plain text as a line.
            Assert.StartsWith("DEBUG:watchdog set - File: ", output.ToString());
            Assert.Contains("plain" + Environment.NewLine, output.ToString());
        }
    }
}
