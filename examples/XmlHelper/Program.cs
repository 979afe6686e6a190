/*
 * Exercises XmlHelper on settings and AppConfigXML on a binding node, printing each result. The
 * adds, reads and removes run in order on the same objects.
 */
using System;
using System.IO;

namespace XmlHelperExample
{
    // Works on settings.xml and app.config.xml in the working directory, starting from new files.
    internal static class Program
    {
        private static void Main()
        {
            // File.Delete does not throw when the file is absent, so the first run and later runs
            // both start from empty files.
            File.Delete("settings.xml");
            File.Delete("app.config.xml");

            var settings = new XmlHelper.XmlHelper("settings.xml");
            settings.Add("Settings", "Port", "COM3");
            settings.Add("Settings", "AutoDial", "true");
            settings.Add("Settings", "Log", "true");
            Console.WriteLine("Names with value true: " + string.Join(", ", settings.EnumNodeNames("Settings", "true")));
            Console.WriteLine("Get Port: " + settings.Get("Settings", "Port"));
            settings.Remove("Settings", "Log");
            Console.WriteLine("After Remove Log, names with value true: " + string.Join(", ", settings.EnumNodeNames("Settings", "true")));
            // Get gives null once Log is removed, so ?? prints "(none)" instead of an empty value.
            Console.WriteLine("Get Log: " + (settings.Get("Settings", "Log") ?? "(none)"));

            var appConfig = new XmlHelper.AppConfigXML("app.config.xml");
            appConfig.AddBindingNode("", "probing", "privatePath", "Plugins\\Jalvatec");
            Console.WriteLine("privatePath: " + appConfig.GetBindingNodeAttribute("", "probing", "privatePath"));
            appConfig.RemoveBindingNode("", "probing");
            // After the node is removed, the attribute read can be null, which is shown as
            // "(none)".
            Console.WriteLine("After RemoveBindingNode, privatePath: " + (appConfig.GetBindingNodeAttribute("", "probing", "privatePath") ?? "(none)"));
        }
    }
}
