/*
 * Builds a plugin's metadata from the config.xml in its package folder, creating the folder when
 * absent. The constructor opens the file through XmlDll, then checks each expected tag under the
 * "Settings" node, removing and re-adding any tag whose Get returns null with a default value.
 * Only after this filling pass does ReadParameter copy the editable tags into the public string
 * fields. Those fields are a one-time snapshot: this class never writes them back to the XML or
 * reloads them.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PluginHelper
{
    /// <summary>
    /// 插件信息管理器
    /// </summary>
    public class PluginInfo
    {
        /// <summary>
        /// Defaults to the last segment of the plugin path when config.xml has no Name tag.
        /// </summary>
        public string Name;

        public string Author;

        /// <summary>
        /// 插件的版本号
        /// </summary>
        public string PluginVersion;

        /// <summary>
        /// 编译插件时使用的HappyControlPlugin.dll版本
        /// </summary>
        public string InterfaceVersion;

        /// <summary>
        /// 插件所属类别
        /// </summary>
        public string Category;

        /// <summary>
        /// 插件所属子类别
        /// </summary>
        public string SubCategory;

        /// <summary>
        /// 类别图标
        /// </summary>
        public string CategoryIcon;

        /// <summary>
        /// 插件分类图标
        /// </summary>
        public string SubCategoryIcon;

        /// <summary>
        /// 图标路径
        /// </summary>
        public string PluginIcon;

        /// <summary>
        /// 该插件是否被启用
        /// </summary>
        public string Enable;

        /// <summary>
        /// Kept as text from config.xml; an empty string when the tag was missing.
        /// </summary>
        public string Guid;

        public string Description;

        /// <summary>
        /// 是否可以被删除
        /// </summary>
        public string Deletable;

        /// <summary>
        /// 插件显示在主界面状态列栏的消息
        /// </summary>
        public string Message;

        /// <summary>
        /// Created in the constructor and used for both the tag filling pass and ReadParameter.
        /// </summary>
        private XmlDll xd;

        /// <summary>
        /// 将插件信息读取到PluginInfo
        /// </summary>
        private void ReadParameter()
        {
            // Each field takes the raw string from XmlDll.Get, so flags such as Enable and
            // Deletable hold text like "true" rather than booleans.
            Name = xd.Get("Settings", "Name");
            Author = xd.Get("Settings", "Author");
            PluginVersion = xd.Get("Settings", "PluginVersion");
            InterfaceVersion = xd.Get("Settings", "InterfaceVersion");
            Category = xd.Get("Settings", "Category");
            SubCategory = xd.Get("Settings", "SubCategory");
            CategoryIcon = xd.Get("Settings", "CategoryIcon");
            SubCategoryIcon = xd.Get("Settings", "SubCategoryIcon");
            PluginIcon = xd.Get("Settings", "PluginIcon");
            Enable = xd.Get("Settings", "Enable");
            Guid = xd.Get("Settings", "Guid");
            Description = xd.Get("Settings", "Description");
            Deletable = xd.Get("Settings", "Deletable");
            Message = xd.Get("Settings", "Message");
        }

        /// <summary>
        /// 可编辑的config.xml的Tags列表(不可编辑的是PrivateRefDll、PublicKeyToken、Company、Size、Date、TestedOS)
        /// </summary>
        private string[] InfoMembers = { "Name", "PluginIcon", "Author", "PluginVersion", "InterfaceVersion", "Category", "CategoryIcon", "SubCategory", "SubCategoryIcon", "Enable", "Guid", "Description", "Deletable", "Message" };

        /// <summary>
        /// 不可编辑的config.xml的Tags列表
        /// </summary>
        private string[] InfoMembersEx = { "PrivateRefDll", "PublicKeyToken", "Company", "Size", "Date", "TestedOS" };

        /// <summary>
        /// 初始化并导入插件信息
        /// </summary>
        /// <param name="PluginPath">插件包根路径，它包含了config.xml</param>
        public PluginInfo(string PluginPath)
        {
            //Build default directories
            if (!Directory.Exists(PluginPath))
            {
                // The folder must exist before XmlDll builds the config.xml path inside it.
                Directory.CreateDirectory(PluginPath);
            }

            xd = new XmlDll(PluginPath);

            //Fill missing tags of InfoMembers[]
            foreach (string mem in InfoMembers)
            {
                // A null from Get counts as a missing tag; an existing empty value is left alone.
                if (xd.Get("Settings", mem) == null)
                {
                    // The tag is removed before it is added, so the add step always starts from a
                    // cleared entry.
                    xd.Remove("Settings", mem);
                    if (mem.ToLower() == "name")
                    {
                        // For example, "C:\Plugins\Demo" gives "Demo"; with no separator
                        // LastIndexOf returns -1 and the whole path is used, and a trailing
                        // separator gives an empty name.
                        string name = PluginPath.Substring(PluginPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                        xd.Add("Settings", mem, name);
                    }
                    else if (mem.ToLower() == "enable" || mem.ToLower() == "deletable")
                    {
                        // Missing Enable and Deletable default to "true", so such a plugin starts
                        // enabled and removable.
                        xd.Add("Settings", mem, "true");
                    }
                    else
                    {
                        xd.Add("Settings", mem, "");
                    }
                }
            }

            //Fill missing tags of InfoMembersEx[]
            foreach (string mem in InfoMembersEx)
            {
                // These tags are only filled in, never read into fields here.
                if (xd.Get("Settings", mem) == null)
                {
                    xd.Remove("Settings", mem);
                    if (mem.ToLower() == "privaterefdll")
                    {
                        // PrivateRefDll defaults to "false"; every other tag in this list defaults
                        // to an empty string.
                        xd.Add("Settings", mem, "false");
                    }
                    else
                    {
                        xd.Add("Settings", mem, "");
                    }
                }
            }

            // Runs last, so every field reads a tag the filling passes have already checked.
            ReadParameter();
        }
    }
}
