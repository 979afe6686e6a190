using System;
using System.Diagnostics;

namespace Jalvatec
{
    public static class CrossOS
    {
        /// <summary>
        /// Provide details on if we are running Windows
        /// </summary>
        /// <returns>System type is windows</returns>
        public static bool IsWindows()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return true;
            }
            return false;
        }

        public static bool IsWindows7()
        {
            OperatingSystem os = Environment.OSVersion;
            // Windows 7 reports 6.1; Vista reports 6.0 with a build number, which is below 6.1.
            if (os.Platform == PlatformID.Win32NT && os.Version >= new Version(6, 1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Provide details on if we are running Unix
        /// </summary>
        /// <returns>System type is linux</returns>
        public static bool IsLinux()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Convert a path using Windows file separator (\\) into one suitable for the executing OS
        /// </summary>
        /// <param name="path">The Path</param>
        /// <returns>The converted path</returns>
        public static string CsPath(string path)
        {
            // On Windows the separator is already '\', so the path comes back unchanged; on Unix
            // "a\b" becomes "a/b". A null path throws before any replacement.
            return path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Creates all directories and subdirectories in the specified path.
        /// This function will convert Windows paths into the path sep for the target OS
        /// </summary>
        /// <param name="path">The directory to create.</param>
        /// <returns>An object that represents the directory at the specified path. This object is returned regardless of whether a directory at the specified path already exists.</returns>
        static public System.IO.DirectoryInfo CreateDirectory(string path)
        {
            // Same separator conversion as CsPath; an existing directory is not an error and is
            // returned as well.
            return System.IO.Directory.CreateDirectory(path.Replace('\\', System.IO.Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// A simple wrapper for Console.WriteLine that prints a debug statement along with the filename and line number its called from.
        /// </summary>
        /// <param name="message">The message you want to log to the console</param>
        public static void SUSIDebug(string message)
        {
            // Frame 1 skips this method so the file and line reported are the caller's.
            StackFrame frame = new StackFrame(1, true);
            // Without debug symbols the file name is null and the line number is 0.
            string fileName = frame.GetFileName();
            int lineNumber = frame.GetFileLineNumber();
            // No space separates the file name from "Line:", so the output reads like
            // "...Foo.csLine: 12".
            Console.WriteLine("DEBUG:" + message + " - File: " + fileName + "Line: " + lineNumber);
        }

        public static void Debug(string message)
        {
            Console.WriteLine(message);
        }
    }
}
