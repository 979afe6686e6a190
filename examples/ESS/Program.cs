using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PluginInterface;

namespace ESS
{
    /// <summary>
    /// The host's side of the plug-in contract; the plug-in asks nothing of it yet.
    /// </summary>
    public class Host : IPluginHost
    {
        public void Helper(HelperId ID, object Obj, IPlugin Plugin)
        {
        }
    }

    public static class Program
    {
        /// <summary>
        /// Loads the plug-in from Plugins\Jalvatec, hands it this host and shows its main control.
        /// PluginHelper.dll and XmlHelper.dll are loaded from the working directory, so ESS starts
        /// in its own folder.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            string pluginPath = Path.Combine(Path.Combine(Application.StartupPath, "Plugins"), "Jalvatec");
            Assembly assembly = Assembly.LoadFrom(Path.Combine(pluginPath, "Jalvatec.dll"));
            Type pluginType = Array.Find(assembly.GetExportedTypes(), t => typeof(IPlugin).IsAssignableFrom(t));
            IPlugin plugin = (IPlugin)Activator.CreateInstance(pluginType, pluginPath);
            plugin.Host = new Host();

            Form mainForm = new Form();
            mainForm.Text = plugin.Name;
            mainForm.ClientSize = plugin.MainInterface.Size;
            mainForm.Controls.Add(plugin.MainInterface);
            Application.Run(mainForm);
        }
    }
}
