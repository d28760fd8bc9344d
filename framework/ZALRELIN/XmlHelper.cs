using System.IO;
using System.Xml;

namespace ZALRELIN
{
    /// <summary>Small edits of an XML file on disk: each call loads the file, changes it and saves it.</summary>
    public static class XmlHelper
    {
        /// <summary>Writes a new file holding only the declaration and an empty root element.</summary>
        public static bool CreateXmlDocument(string xmlFileName, string rootNodeName, string version, string encoding, string standalone)
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateXmlDeclaration(version, encoding, standalone));
            document.AppendChild(document.CreateElement(rootNodeName));
            document.Save(xmlFileName);
            return true;
        }

        /// <summary>
        /// Adds an element with the text (and the attribute, when a name is given) under the node
        /// the XPath selects; false when it selects nothing.
        /// </summary>
        public static bool CreateXmlNodeByXPath(string xmlFileName, string xpath, string xmlNodeName, string innerText, string xmlAttributeName, string value)
        {
            XmlDocument document = Load(xmlFileName);
            XmlNode parent = document.SelectSingleNode(xpath);
            if (parent == null)
            {
                return false;
            }
            XmlElement element = document.CreateElement(xmlNodeName);
            element.InnerText = innerText;
            if (!string.IsNullOrEmpty(xmlAttributeName))
            {
                element.SetAttribute(xmlAttributeName, value);
            }
            parent.AppendChild(element);
            document.Save(xmlFileName);
            return true;
        }

        /// <summary>Sets the text of the node the XPath selects; when there is none, adds it under the root.</summary>
        public static bool UpdateXmlNodeByXPath(string xmlFileName, string xpath, string xmlNodeName, string innerText)
        {
            XmlDocument document = Load(xmlFileName);
            XmlNode node = document.SelectSingleNode(xpath);
            if (node == null)
            {
                node = document.DocumentElement.AppendChild(document.CreateElement(xmlNodeName));
            }
            node.InnerText = innerText;
            document.Save(xmlFileName);
            return true;
        }

        /// <summary>The first node the XPath selects; null when there is none or no file.</summary>
        public static XmlNode GetXmlNodeByXpath(string xmlFileName, string xpath)
        {
            if (!File.Exists(xmlFileName))
            {
                return null;
            }
            return Load(xmlFileName).SelectSingleNode(xpath);
        }

        public static string GetXmlNodeInnerTextByXpath(string xmlFileName, string xpath)
        {
            XmlNode node = GetXmlNodeByXpath(xmlFileName, xpath);
            return node == null ? null : node.InnerText;
        }

        private static XmlDocument Load(string xmlFileName)
        {
            XmlDocument document = new XmlDocument();
            document.Load(xmlFileName);
            return document;
        }
    }
}
