/*
 * Implements the host's IPlugin contract for one plugin whose descriptive values are read at
 * construction from a PluginHelper.PluginInfo object created by reflection. PluginInfoDll loads
 * that helper assembly and reads named fields as strings. Plugin's constructor creates it, and
 * ReadParameter then overwrites every descriptive default with those values. Once the host sets
 * Host, the ctlMain control exposed as MainInterface receives both the host and this plugin, and
 * the lifecycle callbacks do nothing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Jalvatec
{
    /// <summary>
    /// Wraps a late-bound PluginHelper.PluginInfo instance so callers can read its fields by name
    /// without a compile-time reference to PluginHelper.
    /// </summary>
    public class PluginInfoDll
    {
        private Assembly helperAssembly;
        private Type pluginInfoType;
        private object instancePlugin;

        public PluginInfoDll(string PluginPath)
        {
            // LoadFrom with a bare file name resolves against the current working directory, not
            // against PluginPath; if the type name is not found, GetType returns null and
            // CreateInstance throws, so the constructor fails instead of leaving a half-built
            // object.
            helperAssembly = Assembly.LoadFrom("PluginHelper.dll");
            pluginInfoType = helperAssembly.GetType("PluginHelper.PluginInfo");
            object[] args = new object[] { PluginPath };
            // The single string argument is matched against PluginInfo's constructors, so one that
            // accepts a string must exist or CreateInstance throws.
            instancePlugin = Activator.CreateInstance(pluginInfoType, args);
        }

        public string GetString(string name)
        {
            if (pluginInfoType != null)
            {
                try
                {
                    // Reads a field, not a property, with exactly this name; a missing field or a
                    // field of a non-string type throws, and either case ends in the catch.
                    return (string)pluginInfoType.InvokeMember(name, BindingFlags.GetField, null, instancePlugin, null);
                }
                catch
                {
                    // Each failed lookup shows its own message box and then falls through to
                    // return null, so callers get null both here and when the type was never
                    // found.
                    MessageBox.Show("Get string fail.");
                }
            }
            return null;
        }
    }

    public class Plugin : PluginInterface.IPlugin
    {
        private PluginInfoDll pid;
        private PluginInterface.IPluginHost myHost;
        private string PluginPath = "";
        private string myCategory = "JalvaTec1";
        /// <summary>
        /// These resource images and the literal strings around them are what the plugin reports
        /// only when PluginInfoDll could not be created, because ReadParameter returns early in
        /// that case.
        /// </summary>
        private Image myCategoryIcon = Jalvatec.Properties.Resources.CatIcon64;
        private string mySubCategory = "JalvaTec2";
        private Image mySubCategoryIcon = Jalvatec.Properties.Resources.CatIcon32;
        private string myName = "JalvaTec3";
        private string myDescription = "It shows you a simplest plugin which don't have too many form controls.";
        private string myAuthor = "foorbar";
        private string myPluginVersion = "1.0.0";
        private string myInterfaceVersion = "1.0.0";
        private Image myItemIcon = Jalvatec.Properties.Resources.CatIcon64;
        private Guid myGuid = new Guid("cae3571c-8471-4f77-b2af-3f95e7f40b09");
        private bool myEnable = true;
        private string myMessage = "";
        private bool myDeletable = true;
        /// <summary>
        /// Created together with the plugin, so the same ctlMain instance is both returned as
        /// MainInterface and handed the host in the Host setter.
        /// </summary>
        private UserControl myMainInterface = new ctlMain();

        public Plugin(string path)
        {
            PluginPath = path;
            // A failed helper load is reported in a message box and leaves pid null instead of
            // propagating, so construction still completes with the defaults above.
            try
            {
                pid = new PluginInfoDll(PluginPath);
            }
            catch
            {
                MessageBox.Show("Load PluginHelper.dll fail.");
            }
            ReadParameter();
        }

        private void ReadParameter()
        {
            if (pid == null)
                return;

            // GetString returns null on failure, so after this method any string property can be
            // null rather than keeping its default.
            myCategory = pid.GetString("Category");
            try
            {
                // Path.Combine throws on a null name, and the catch turns that into a null icon
                // just as it does for a missing or unreadable file; reading the bytes first means
                // the Bitmap is built from memory and the image file itself is not held open.
                byte[] categoryIconBytes = File.ReadAllBytes(Path.Combine(PluginPath, pid.GetString("CategoryIcon")));
                myCategoryIcon = new Bitmap(new MemoryStream(categoryIconBytes));
            }
            catch
            {
                myCategoryIcon = null;
            }
            mySubCategory = pid.GetString("SubCategory");
            try
            {
                byte[] subCategoryIconBytes = File.ReadAllBytes(Path.Combine(PluginPath, pid.GetString("SubCategoryIcon")));
                mySubCategoryIcon = new Bitmap(new MemoryStream(subCategoryIconBytes));
            }
            catch
            {
                mySubCategoryIcon = null;
            }
            myName = pid.GetString("Name");
            myAuthor = pid.GetString("Author");
            myPluginVersion = pid.GetString("PluginVersion");
            myInterfaceVersion = pid.GetString("InterfaceVersion");
            try
            {
                byte[] itemIconBytes = File.ReadAllBytes(Path.Combine(PluginPath, pid.GetString("PluginIcon")));
                myItemIcon = new Bitmap(new MemoryStream(itemIconBytes));
            }
            catch
            {
                myItemIcon = null;
            }
            // Only the exact lower-case text true enables the plugin; True, 1 or a null result all
            // give false, and Deletable follows the same rule.
            myEnable = pid.GetString("Enable") == "true";
            myDeletable = pid.GetString("Deletable") == "true";
            try
            {
                // A null or malformed value makes the Guid constructor throw, so the plugin falls
                // back to default(Guid).
                myGuid = new Guid(pid.GetString("Guid"));
            }
            catch
            {
                myGuid = default(Guid);
            }
            myDescription = pid.GetString("Description");
            myMessage = pid.GetString("Message");
        }

        public string Description
        {
            get { return myDescription; }
        }

        public string Author
        {
            get { return myAuthor; }
        }

        public PluginInterface.IPluginHost Host
        {
            get { return myHost; }
            // myHost is stored first so the Host getter used two lines down already returns the
            // new value; the cast holds because this class only ever assigns a ctlMain to
            // myMainInterface.
            set
            {
                myHost = value;
                ctlMain main = (ctlMain)myMainInterface;
                main.PluginHost = Host;
                main.Plugin = this;
            }
        }

        public string Name
        {
            get { return myName; }
        }

        public UserControl MainInterface
        {
            get { return myMainInterface; }
        }

        public string PluginVersion
        {
            get { return myPluginVersion; }
        }

        public string InterfaceVersion
        {
            get { return myInterfaceVersion; }
        }

        public string Category
        {
            get { return myCategory; }
        }

        public string SubCategory
        {
            get { return mySubCategory; }
        }

        public bool Enable
        {
            get { return myEnable; }
        }

        public bool Deletable
        {
            get { return myDeletable; }
        }

        public Image CategoryIcon
        {
            get { return myCategoryIcon; }
        }

        public Image SubCategoryIcon
        {
            get { return mySubCategoryIcon; }
        }

        public Image ItemIcon
        {
            get { return myItemIcon; }
        }

        public string Message
        {
            get { return myMessage; }
        }

        public Guid Guid
        {
            get { return myGuid; }
        }

        /// <summary>
        /// The lifecycle, install, Initialize and Dispose members all have empty bodies, so the
        /// host can call them in any order without changing this plugin's state.
        /// </summary>
        public void OnCreate()
        {
        }

        public void OnStart()
        {
        }

        public void OnResume()
        {
        }

        public void OnPause()
        {
        }

        public void OnStop()
        {
        }

        public void OnDestroy()
        {
        }

        public void OnRestart()
        {
        }

        public void OnInstall()
        {
        }

        public void OnUninstall()
        {
        }

        public void Initialize()
        {
        }

        public void Dispose()
        {
        }
    }
}
