/*
 * Wraps a type from XmlHelper.dll that is reached through reflection, so this project needs no
 * compile-time reference to it. The constructors load the assembly, find the type
 * "XmlHelper.XmlHelper" and create one instance of it, passing the full path of a config.xml. Add,
 * Remove and Get then call methods of the same names on that instance by name.
 */
using System;
using System.IO;
using System.Reflection;

namespace PluginHelper
{
    /// <summary>
    /// 操作xml文档的类
    /// </summary>
    public class XmlDll
    {
        /// <summary>
        /// Set by InitXML and then read by every call made through reflection.
        /// </summary>
        Assembly helperAssembly;
        Type xmlHelperType;
        object instancePlugin;
        /// <summary>
        /// 初始化xml并加载程序集，实例化插件主类。该方法必须被最先调用，否则无法使用DLL
        /// </summary>
        /// <param name="path">config.xml所在目录</param>
        private void InitXML(string path)
        {
            // The file name is relative, so which copy is loaded depends on how the runtime
            // resolves that path.
            helperAssembly = Assembly.LoadFrom("XmlHelper.dll");
            // GetType returns null when the type name is not found, and CreateInstance then
            // throws.
            xmlHelperType = helperAssembly.GetType("XmlHelper.XmlHelper");
            //实例化插件类，构造函数中加载XML
            string xmlPath = Path.Combine(path, "config.xml");
            object[] args = { xmlPath };
            // The config.xml path is passed as the only argument, so XmlHelper.XmlHelper needs a
            // constructor that takes one string.
            instancePlugin = Activator.CreateInstance(xmlHelperType, args);
        }

        /// <summary>
        /// 初始化xml并加载程序集，实例化插件主类。该方法必须被最先调用，否则无法使用DLL
        /// </summary>
        private void InitXML()
        {
            // With no folder given, config.xml is looked for in the application's base directory.
            string basePath = AppDomain.CurrentDomain.BaseDirectory;
            InitXML(basePath);
        }

        /// <summary>
        /// 实例一个操作XML的对象
        /// </summary>
        public XmlDll()
        {
            InitXML();
        }

        /// <summary>
        /// 实例一个操作XML的对象
        /// </summary>
        public XmlDll(string path)
        {
            InitXML(path);
        }

        /// <summary>
        /// 向指定节点添加元素
        /// </summary>
        /// <param name="node">XML节点名</param>
        /// <param name="element">所添加的元素名</param>
        /// <param name="value">值</param>
        public void Add(string node, string element, string value)
        {
            if (instancePlugin != null)
            {
                object[] args = { node, element, value };
                // Looks up the method by name at call time, so a missing or renamed Add in
                // XmlHelper only fails when this line runs.
                xmlHelperType.InvokeMember("Add",
                    BindingFlags.InvokeMethod,
                    null, instancePlugin, args);
            }
        }

        /// <summary>
        /// 移除指定节点
        /// </summary>
        /// <param name="node">XML节点名</param>
        /// <param name="element">元素名</param>
        public void Remove(string node, string element)
        {
            if (instancePlugin != null)
            {
                object[] args = { node, element };
                xmlHelperType.InvokeMember("Remove",
                    BindingFlags.InvokeMethod,
                    null, instancePlugin, args);
            }
        }

        /// <summary>
        /// 获取指定元素的值
        /// </summary>
        /// <param name="node">XML节点名</param>
        /// <param name="element">元素名</param>
        /// <returns>指定元素的值</returns>
        public string Get(string node, string element)
        {
            // Stays null when no instance exists, which PluginInfo reads as a missing tag.
            string r = null;
            if (instancePlugin != null)
            {
                object[] args = { node, element };
                // The result is cast to string, so a return value of any other type throws
                // InvalidCastException.
                r = (string)xmlHelperType.InvokeMember("Get",
                    BindingFlags.InvokeMethod,
                    null, instancePlugin, args);
            }
            return r;
        }
    }
}
