/*
 * Keeps small settings in an XML file on disk, loading the whole file on every call. The base
 * class creates a file holding a root element with one section element per entry in subNode. Each
 * setting is a child element of its section, tagged like that section, with name and value
 * attributes holding the pair. Add and Remove save the file back, while Get and EnumNodeNames only
 * read it. The derived class starts from an application configuration template instead and edits
 * the probing element inside its assemblyBinding, whose namespace its queries bind to a prefix.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
namespace XmlHelper
{
    public class XmlHelper
    {
        /// <summary>
        /// Path of the file every method loads and saves; a relative path resolves against the
        /// process's current directory.
        /// </summary>
        public string xmlfile = "config.xml";
        private string RootNode = "XMLConfigSettings";
        /// <summary>
        /// One empty section element is written under the root for each name here when the file is
        /// first created; Add and Get can only work on sections that exist.
        /// </summary>
        private string[] subNode = { "Settings" };

        public XmlHelper()
        {
            CreateXMLFile();
        }
        /// <summary>
        /// A null argument keeps the default file name.
        /// </summary>
        public XmlHelper(string myxml)
        {
            if (myxml != null)
            {
                xmlfile = myxml;
            }
            CreateXMLFile();

        }
        /// <summary>
        /// For a derived class that writes a file of its own layout: no file is created here.
        /// </summary>
        protected XmlHelper(bool createFile)
        {
            if (createFile)
                CreateXMLFile();
        }
        /// <summary>
        /// Writes nothing when the file already exists, so settings saved earlier survive new
        /// instances; with the default fields a new file is a declaration, an XMLConfigSettings
        /// root and an empty Settings element.
        /// </summary>
        private void CreateXMLFile()
        {
            if (!(File.Exists(xmlfile)))
            {
                XmlDocument doc = new XmlDocument();
                XmlNode docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                doc.AppendChild(docNode);

                XmlNode Node = doc.CreateElement(RootNode);
                doc.AppendChild(Node);

                foreach (string str in subNode)
                {
                    XmlNode node = doc.CreateNode(XmlNodeType.Element, str, null);
                    doc.DocumentElement.AppendChild(node);
                }
                doc.Save(xmlfile);
            }
        }

        /// <summary>
        /// Appends a new entry without looking for one of the same name, so repeated calls leave
        /// duplicates, of which Get returns the earliest. For example Add("Settings", "port", "80")
        /// puts an element Settings with name="port" and value="80" inside the Settings section.
        /// The section must already exist under the root.
        /// </summary>
        public void Add(string node, string element, string value)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlfile);
            XmlNode Node = doc.SelectSingleNode(string.Format("{0}/{1}", RootNode, node));
            XmlNode element_name = doc.CreateElement(node);
            XmlAttribute EnName = doc.CreateAttribute("name");
            EnName.Value = element;
            XmlAttribute EnValue = doc.CreateAttribute("value");
            EnValue.Value = value;
            element_name.Attributes.Append(EnName);
            element_name.Attributes.Append(EnValue);
            Node.AppendChild(element_name);
            doc.Save(xmlfile);
        }
        public void Remove(string node, string element)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlfile);
            XmlNode root = doc.SelectSingleNode(string.Format("{0}/{1}", RootNode, node));
            // This searches the whole document for the first element with this tag and name. Only
            // the element's parent under the section is detached. The name is compared outside the
            // query, so any name that Add stored can be removed.
            XmlNode delNode = null;
            foreach (XmlElement xe in doc.SelectNodes(string.Format("descendant::{0}[@name]", node)))
                if (delNode == null && xe.GetAttribute("name") == element)
                    delNode = xe;
            if (delNode != null)
            {
                // RemoveChild needs delNode to be a direct child of the section selected above.
                root.RemoveChild(delNode);
            }
            // The file is saved even when no entry matched.
            doc.Save(xmlfile);
        }
        public string Get(string node, string element)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlfile);
            XmlNode Node = doc.SelectSingleNode(string.Format("{0}/{1}", RootNode, node));
            XmlNodeList nodeList = Node.ChildNodes;
            // Every child of the section is cast to XmlElement, so the section should hold only
            // entry elements; the first entry whose name matches wins, and null means none did.
            foreach (XmlNode xn in nodeList)
            {
                XmlElement xe = (XmlElement)xn;
                string name = xe.GetAttribute("name");
                string value = xe.GetAttribute("value");
                if (name == element)
                {
                    return value;
                }
            }

            return null;

        }
        /// <summary>
        /// Works as a reverse lookup: it returns, in document order, the names of entries whose
        /// value equals subnode. With entries a=x, b=y and c=x, asking for x gives [a, c]; no match
        /// gives an empty list.
        /// </summary>
        public List<string> EnumNodeNames(string node, string subnode)
        {
            List<string> list = new List<string>();
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlfile);
            XmlNode Node = doc.SelectSingleNode(string.Format("{0}/{1}", RootNode, node));
            foreach (XmlNode xn in Node.ChildNodes)
            {
                XmlElement xe = (XmlElement)xn;
                if (xe.GetAttribute("value") == subnode)
                {
                    list.Add(xe.GetAttribute("name"));
                }
            }
            return list;
        }
    }
    public class AppConfigXML : XmlHelper
    {        public string xmlfile = "ess.exe.config.xml";

        /// <summary>
        /// Passing false keeps the base class from writing its own layout; the call below reaches
        /// this class's private CreateXMLFile, not the base one.
        /// </summary>
        public AppConfigXML() : base(false)
        {
            CreateXMLFile();
        }
        public AppConfigXML(string myxml) : base(false)
        {
            if (myxml != null)
            {
                xmlfile = myxml;
            }
            CreateXMLFile();

        }
        private void CreateXMLFile()
        {
            if (!(File.Exists(xmlfile)))
            {
                // Template for a .NET application configuration file, where the privatePath of
                // probing lists subfolders searched for assemblies; it starts empty and is written
                // only when the file is absent.
                string initxml="<?xml version='1.0' encoding='utf-8' ?> \r\n" +
                               "                                    <configuration>\r\n" +
                               "                                      <runtime>\r\n" +
                               "                                        <assemblyBinding xmlns='urn:schemas-microsoft-com:asm.v1'>\r\n" +
                               "                                          <probing privatePath='' />\r\n" +
                               "                                        </assemblyBinding>\r\n" +
                               "                                      </runtime>\r\n" +
                               "                                    </configuration>";
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(initxml);

                doc.Save(xmlfile);
            }
        }

        /// <summary>
        /// Writes attr_value as the privatePath of the first probing element under assemblyBinding
        /// and saves the file; the file must contain an assemblyBinding element.
        /// </summary>
        public void AddBindingNode(string node_reserved, string element,string attr_name, string attr_value)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlfile);
            
                       
            NameTable nt = new NameTable();
            
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
            // assemblyBinding sits in a default namespace, which an unprefixed XPath name would
            // not match, so that namespace is bound to the prefix x for these queries.
            nsmgr.AddNamespace("x","urn:schemas-microsoft-com:asm.v1");
            var navigator = doc.CreateNavigator().SelectSingleNode("//x:assemblyBinding", nsmgr);
            // A probing element is appended only when there is none. The navigator then moves to
            // the first probing child, the one GetBindingNodeAttribute reads, and sets privatePath
            // there, replacing a value already present such as the template's empty one.
            if (navigator.SelectSingleNode("x:probing", nsmgr) == null)
                navigator.AppendChildElement("", "probing", "urn:schemas-microsoft-com:asm.v1", "");
            navigator.MoveToChild("probing", "urn:schemas-microsoft-com:asm.v1");
            ((XmlElement)navigator.UnderlyingObject).SetAttribute("privatePath", attr_value);
            navigator.MoveToRoot();
            doc.Save(xmlfile);
        }
        public void RemoveBindingNode(string node_reserved, string element)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlfile);
            // GetElementsByTagName matches the qualified name anywhere in the document, so an
            // unprefixed probing tag is found even inside the namespaced assemblyBinding.
            XmlNodeList nodeList = doc.GetElementsByTagName(element);
            XmlNode parentNode=null;
            XmlNode curNode=null;
            // The loop keeps only the last match, so with two probing elements the second is
            // removed; when nothing matches, the file is saved unchanged.
            foreach (XmlNode xn in nodeList)
            {
                parentNode = xn.ParentNode;
                curNode = xn;
            }
            if (parentNode != null && curNode != null)
            {
                parentNode.RemoveChild(curNode);
            }
            doc.Save(xmlfile);
        }
        public string GetBindingNodeAttribute(string node_reserved, string element, string attr_name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlfile);
            // The first element with this tag in document order decides the result, because
            // GetAttribute yields a string for it, empty when the attribute is absent; null comes
            // back only when the tag appears nowhere.
            XmlNodeList nodeList = doc.GetElementsByTagName(element);
            foreach (XmlNode xn in nodeList)
            {
                XmlElement xe = (XmlElement)xn;
                string attr_value = xe.GetAttribute(attr_name);
                if (attr_value != null)
                {
                    return attr_value;
                }
            }
            return null;
        }
    }
}
