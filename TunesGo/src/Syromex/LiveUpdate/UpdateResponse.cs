/*
 * Reads an update server's XML reply into download and purchase URLs, a registration key code, a
 * confirm value and a list of version entries. The version entries come from the element children
 * of WhatNews; if WhatNews has none, they come from BuyWhatNews instead. NewestVersion returns the
 * first entry, and WhatsNewHtml turns the whole list into an HTML fragment with localized headings
 * and encoded text. The properties reflect only what the last Parse call loaded, and Reset clears
 * most of them.
 */
namespace Syromex.LiveUpdate
{
    using System;
    using System.Net;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// The scalar properties stay null until Parse finds the matching child node.
    /// </summary>
    public class UpdateResponse
    {
        /// <summary>
        /// Filled only through LoadVersions, and cleared by Parse before each load and by Reset.
        /// </summary>
        private UpdateVersionList versionList;

        private string exeUrl;
        private string exeTrialUrl;
        private string buyUrl;
        private string regKeyCode;
        private string confirm;
        /// <summary>
        /// Only the NewestVersion getter sets this, each time it is read.
        /// </summary>
        private string newestVersion;

        public UpdateResponse()
        {
            versionList = new UpdateVersionList();
        }

        public string ExeUrl
        {
            get
            {
                return exeUrl;
            }
        }

        public string ExeTrialUrl
        {
            get
            {
                return exeTrialUrl;
            }
        }

        public string BuyUrl
        {
            get
            {
                return buyUrl;
            }
        }

        public string RegKeyCode
        {
            get
            {
                return regKeyCode;
            }
        }

        public string Confirm
        {
            get
            {
                return confirm;
            }
        }

        public UpdateVersionList VersionList
        {
            get
            {
                return this.versionList;
            }
        }

        public string NewestVersion
        {
            get
            {
                // Returns the first item in the order the XML lists them, so the reply is expected
                // to put the newest version first. With no items it returns an empty string.
                if (versionList.Count > 0)
                {
                    newestVersion = versionList[0].Version;
                    return newestVersion; 
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string WhatsNewHtml
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                string title = string.Empty;
                sb.AppendLine("<style>h1,h2,h3,h4,h5,li,tr,td,div,p,b,i,font {font-family:'Tahoma'}</style>");               
                // More than one item selects the plural heading. The heading text is localized and
                // is not HTML-encoded.
                if (versionList.Count > 1)
                {
                    sb.Append(DORLAVIO.Localization.ML.GetText("INF_Multi_version", "Found new versions, What's new:"));
                }
                else
                {
                    sb.Append(DORLAVIO.Localization.ML.GetText("INF_OneVersion", "Found new version, What's new:"));
                }

                sb.AppendLine("<h4 style='margin:0 0 5px 0;padding:0;font-size:14px;font-weight:normal'>");
                sb.AppendLine(title);
                sb.Append("</h4>");

                foreach (UpdateVersionItem vitem in versionList)
                {
                    // Each line of the version text becomes one list item; for example, "Fix
                    // A\nFix B" gives two items. Text must not be null, because Split is called on
                    // it.
                    string[] lines = vitem.Text.Split('\n');

                    sb.AppendLine(string.Format("<h5 style='margin:3px 0 3px 0;padding:0;font-weight:bold;font-size:15px'>{0:s} {1:s}:</h5>",
                        DORLAVIO.Localization.ML.GetText("INF_UpdateVersion", "Version"), WebUtility.HtmlEncode(vitem.Version)));
                    sb.AppendLine("<ul style='margin: 0 0 0 18px'>");
                    foreach (string line in lines)
                    {
                        // Both the version and each line are HTML-encoded, so markup from the
                        // server is shown as plain text instead of being rendered.
                        sb.AppendLine(string.Format("<li style='font-size:13px'>{0:s}</li>",  WebUtility.HtmlEncode(line)));
                    }
                    sb.AppendLine("</ul>");
                }
                
                return sb.ToString();
            }
        }

        /// <summary>
        /// Child names are matched exactly, unknown children are ignored, and a repeated name keeps
        /// its last value. Fields missing from the XML keep their earlier values, but the version
        /// list is rebuilt on every call with a non-null node.
        /// </summary>
        public void Parse(XmlNode xmlNode)
        {
            if (xmlNode == null)
                return;

            XmlNode newFeaturesNode = null;
            XmlNode buyLicenseNode = null;

            foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
            {
                switch(node.Name)
                {
                    case "ExeUrl":
                        exeUrl = node.InnerText;
                        break;
                    case "ExeTrialUrl":
                        exeTrialUrl = node.InnerText;
                        break;
                    case "BuyUrl":
                        buyUrl = node.InnerText;
                        break;
                    case "RegkeyCode":
                        regKeyCode = node.InnerText;
                        break;
                    case "Confirm":
                        confirm = node.InnerText;
                        break;
                    case "WhatNews":
                        newFeaturesNode = node;
                        break;
                    case "BuyWhatNews":
                        buyLicenseNode = node;
                        break;
                }
            }

            // BuyWhatNews is used only as a fallback when WhatNews exists but has no element
            // children. Without a WhatNews node, the list stays empty even if BuyWhatNews is
            // present.
            versionList.Clear();
            if (newFeaturesNode != null)
            {
                if (LoadVersions(newFeaturesNode) == 0)
                {
                    LoadVersions(buyLicenseNode);
                }
            }
        }

        /// <summary>
        /// 将版本信息加载到列表中
        /// </summary>
        /// <param name="xmlNode"></param>
        private int LoadVersions(XmlNode xmlNode)
        {
            if (xmlNode == null)
                return 0;

            UpdateVersionItem vitem;
            int idx = 0;
            // Only element children become items, so whitespace and comment nodes are skipped. The
            // count returned is the number of items added.
            foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    vitem = new UpdateVersionItem();
                    versionList.Add(vitem);
                    // Indexing by idx works because the list is always empty when loading starts.
                    // Parse clears it first, and the fallback call runs only after a load that
                    // added nothing.
                    versionList[idx].Parse(node);
                    idx++;
                }
            }
            return idx;
        }

        /// <summary>
        /// Clears the listed fields and the version list, so NewestVersion returns an empty string
        /// afterwards.
        /// </summary>
        public void Reset()
        {
            exeUrl = String.Empty;
            buyUrl = String.Empty;
            regKeyCode = String.Empty;
            confirm = String.Empty;
            versionList.Clear();
        }
    }

    /// <summary>
    /// One version entry, taken from the Version and Text children of a single element.
    /// </summary>
    public class UpdateVersionItem
    {
        private string version;
        private string text;

        public UpdateVersionItem()
        {
        }

        public string Version
        {
            get
            {
                return version;
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
        }

        public void Parse(XmlNode xmlNode)
        {
            // A child missing from the XML leaves its property null. xmlNode itself must not be
            // null, and LoadVersions never passes a null node.
            foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Version":
                        version = node.InnerText;
                        break;
                    case "Text":
                        text = node.InnerText;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A named list type, so callers can hold the version entries without spelling out the generic
    /// type.
    /// </summary>
    public class UpdateVersionList : System.Collections.Generic.List<UpdateVersionItem>
    {
        public UpdateVersionList() : base()
        {
        }
    }
}
