using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace Syromex.CBS
{
    /// <summary>
    /// The build's customization (Resources/Customization.xml): product id, web pages, languages
    /// offered and whether updates are checked. A missing file or element leaves it empty.
    /// </summary>
    public static class CustomizeClient
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, LanguageCode> languageCodes = new Dictionary<string, LanguageCode>(StringComparer.OrdinalIgnoreCase)
        {
            { "JPN", LanguageCode.ja }, { "CHS", LanguageCode.zh_cn }, { "ARA", LanguageCode.Arabic }, { "RUS", LanguageCode.RUS }
        };

        public static string PID { get { return Get("PID"); } }
        public static string HomePage { get { return Get("HomePage"); } }
        public static string ProductPage { get { return Get("ProductPage"); } }
        public static string SupportPage { get { return Get("SupportPage"); } }
        public static string OrderPage { get { return Get("OrderPage"); } }
        public static string RegisterJumpPage { get { return Get("RegisterJumpPage"); } }

        public static bool EnableUpdate
        {
            get { return string.Equals(Get("EnableUpdate"), "true", StringComparison.OrdinalIgnoreCase); }
        }

        public static CBSJumpType CBSJumpType
        {
            get
            {
                CBSJumpType type;
                return Enum.TryParse(Get("CBSJumpType"), out type) ? type : CBSJumpType.CBSJumpType_URLWithBrowser;
            }
        }

        /// <summary>The language ids the build offers (e.g. ENG), from the file's comma-separated list.</summary>
        public static List<string> SupportLanguage
        {
            get { return new List<string>(Get("SupportLanguage").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)); }
        }

        /// <summary>The language given at Init.</summary>
        public static LanguageCode LanguageCode { get; private set; }

        /// <summary>Reads the customization file; language is the program's language id (e.g. ENG).</summary>
        public static void Init(string fileName, string language)
        {
            LanguageCode code;
            LanguageCode = language != null && languageCodes.TryGetValue(language, out code) ? code : LanguageCode.en;
            values.Clear();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(fileName);
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element)
                        values[node.Name] = node.InnerText.Trim();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("CustomizeClient.Init: " + ex.Message);
            }
        }

        private static string Get(string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : string.Empty;
        }
    }
}
