/*
 * Keeps per-feature trial counts in an XML file under local application data. Each feature has one
 * node holding the remaining uses and one "Max" node, and every value is stored as AES-encrypted
 * text. CreateTryUseConfigFile either builds the file with ten uses for each of five iOS and five
 * Android features, or adds only the nodes missing from an existing file, leaving current counts
 * untouched. The read, write and existence methods all find a node through an XPath built from the
 * key, where the key is the node name itself. So ReadMaxTimes("Media") reads the "MediaMax" node,
 * and Android keys carry an "Android" prefix.
 */
using System;
using System.IO;
namespace ZALRELIN.UI.Main
{
    /// <summary>
    /// Holds only static members; instances serve no purpose.
    /// </summary>
    public class TryUseHelper
    {
        private const string TryLimitsFileName = "TryUsePrinciple.xml";
        /// <summary>
        /// RootName serves as both the XML root element and the folder name, and GetXPath spells
        /// out the same root text, so changing it means changing both.
        /// </summary>
        private const string RootName = "TryUsePrinciple";
        #region iOS try operation
        /// <summary>
        /// Each feature pairs a remaining-count node with a Max node. The values are the initial
        /// defaults, encrypted before they are written.
        /// </summary>
        private const string MediaNodeName = "Media";
        private const string MediaValue = "10";
        private const string MediaMaxNodeName = "MediaMax";
        private const string MediaMaxValue = "10";

        private const string VideoNodeName = "Video";
        private const string VideoValue = "10";
        private const string VideoMaxNodeName = "VideoMax";
        private const string VideoMaxValue = "10";

        private const string PhotoNodeName = "Photo";
        private const string PhotoValue = "10";
        private const string PhotoMaxNodeName = "PhotoMax";
        private const string PhotoMaxValue = "10";

        /// <summary>
        /// Contact export is stored under the "Information" node name, so callers must pass that
        /// name as the key, not a name containing "Contact".
        /// </summary>
        private const string ContactExportNodeName = "Information";
        private const string ContactExportValue = "10";
        private const string ContactExportMaxNodeName = "InformationMax";
        private const string ContactExportMaxValue = "10";

        private const string FixMusicNodeName = "FixMusic";
        private const string FixMusicValue = "10";
        private const string FixMusicMaxNodeName = "FixMusicMax";
        private const string FixMusicMaxValue = "10";

        #endregion
        #region android try operation
        /// <summary>
        /// Android node names are the iOS names with an "Android" prefix, which is the form
        /// RegisterHelper.GetCurrentKey produces.
        /// </summary>
        private const string AndroidMediaNodeName = "AndroidMedia";
        private const string AndroidMediaValue = "10";
        private const string AndroidMediaMaxNodeName = "AndroidMediaMax";
        private const string AndroidMediaMaxValue = "10";

        private const string AndroidVideoNodeName = "AndroidVideo";
        private const string AndroidVideoValue = "10";
        private const string AndroidVideoMaxNodeName = "AndroidVideoMax";
        private const string AndroidVideoMaxValue = "10";

        private const string AndroidPhotoNodeName = "AndroidPhoto";
        private const string AndroidPhotoValue = "10";
        private const string AndroidPhotoMaxNodeName = "AndroidPhotoMax";
        private const string AndroidPhotoMaxValue = "10";

        private const string AndroidContactExportNodeName = "AndroidInformation";
        private const string AndroidContactExportValue = "10";
        private const string AndroidContactExportMaxNodeName = "AndroidInformationMax";
        private const string AndroidContactExportMaxValue = "10";

        private const string AndroidFixMusicNodeName = "AndroidFixMusic";
        private const string AndroidFixMusicValue = "10";
        private const string AndroidFixMusicMaxNodeName = "AndroidFixMusicMax";
        private const string AndroidFixMusicMaxValue = "10";
        #endregion
        /// <summary>
        /// Resolves to %LOCALAPPDATA%\SyroMex\TunesGo\TryUsePrinciple\TryUsePrinciple.xml.
        /// </summary>
        private static string TryUseFullFileName
        {
            // The path is rebuilt on every access and is used by each read and write; its
            // directory must match the folder CreateTryUseConfigFile creates.
            get
            {
                return
                    System.IO.Path.Combine(
                    System.IO.Path.Combine(
                    System.IO.Path.Combine(
                    System.IO.Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                    "SyroMex"),
                    "TunesGo"),
                    RootName),
                    TryLimitsFileName);
            }
        }
        /// <summary>
        /// 创建Try use配置文件
        /// </summary>
        /// <returns></returns>
        public static bool CreateTryUseConfigFile()
        {
            // The result becomes false only when the catch block runs.
            bool iRet = true;

            try
            {
                // For a new file, all twenty nodes are written with their default values.
                if (!File.Exists(TryUseFullFileName))
                {

                    string _directory = System.IO.Path.Combine(
                    System.IO.Path.Combine(
                    System.IO.Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                    "SyroMex"),
                    "TunesGo"),
                    RootName);
                    //create folder
                    if (!Directory.Exists(_directory))
                    {
                        Directory.CreateDirectory(_directory);
                    }
                    // create hidden folder
                    DirectoryInfo di = new DirectoryInfo(_directory);
                    // Marks the folder hidden, but only when the file itself is being created.
                    di.Attributes = FileAttributes.Hidden;

                    //create xml document
                    XmlHelper.CreateXmlDocument(TryUseFullFileName, RootName, "1.0", "utf-8", null);

                    // Each call opens the file by its path and appends one node under the root,
                    // holding the encrypted default.
                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName,
                        MediaNodeName, AES.AESEncrypt(MediaValue), null, null);
                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, MediaMaxNodeName,
                        AES.AESEncrypt(MediaMaxValue), null, null);

                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, VideoNodeName,
                        AES.AESEncrypt(VideoValue), null, null);
                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, VideoMaxNodeName,
                        AES.AESEncrypt(VideoMaxValue), null, null);

                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, PhotoNodeName,
                        AES.AESEncrypt(PhotoValue), null, null);
                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, PhotoMaxNodeName,
                        AES.AESEncrypt(PhotoMaxValue), null, null);

                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, ContactExportNodeName,
                        AES.AESEncrypt(ContactExportValue), null, null);
                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, ContactExportMaxNodeName,
                        AES.AESEncrypt(ContactExportMaxValue), null, null);

                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, FixMusicNodeName,
                        AES.AESEncrypt(FixMusicValue), null, null);
                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, FixMusicMaxNodeName,
                        AES.AESEncrypt(FixMusicMaxValue), null, null);


                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, AndroidMediaNodeName,
                        AES.AESEncrypt(AndroidMediaValue), null, null);
                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, AndroidMediaMaxNodeName,
                        AES.AESEncrypt(AndroidMediaMaxValue), null, null);

                    XmlHelper.CreateXmlNodeByXPath(
                     TryUseFullFileName, RootName, AndroidVideoNodeName,
                    AES.AESEncrypt(AndroidVideoValue), null, null);
                    XmlHelper.CreateXmlNodeByXPath(
                     TryUseFullFileName, RootName, AndroidVideoMaxNodeName,
                    AES.AESEncrypt(AndroidVideoMaxValue), null, null);

                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, AndroidPhotoNodeName,
                        AES.AESEncrypt(AndroidPhotoValue), null, null);
                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, AndroidPhotoMaxNodeName,
                        AES.AESEncrypt(AndroidPhotoMaxValue), null, null);

                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, AndroidContactExportNodeName,
                        AES.AESEncrypt(AndroidContactExportValue), null, null);
                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, AndroidContactExportMaxNodeName,
                        AES.AESEncrypt(AndroidContactExportMaxValue), null, null);

                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, AndroidFixMusicNodeName,
                        AES.AESEncrypt(AndroidFixMusicValue), null, null);
                    XmlHelper.CreateXmlNodeByXPath(
                        TryUseFullFileName, RootName, AndroidFixMusicMaxNodeName,
                        AES.AESEncrypt(AndroidFixMusicMaxValue), null, null);

                }
                else
                {
                    // For an existing file, each node is checked on its own, so counts already
                    // present, including used-up ones, are kept and only absent nodes get
                    // defaults. For example, a file without the AndroidVideo pair gains both nodes
                    // at 10, while a Media count of 3 stays at 3.
                    if (!ContainKey(MediaNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName,  RootName,
                            MediaNodeName, AES.AESEncrypt(MediaValue), null, null);
                    if (!ContainKey(MediaMaxNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName,  RootName,
                            MediaMaxNodeName, AES.AESEncrypt(MediaMaxValue), null, null);

                    if (!ContainKey(PhotoNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName,  RootName,
                            PhotoNodeName, AES.AESEncrypt(PhotoValue), null, null);
                    if (!ContainKey(PhotoMaxNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName,  RootName,
                            PhotoMaxNodeName, AES.AESEncrypt(PhotoMaxValue), null, null);

                    if (!ContainKey(FixMusicNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            FixMusicNodeName, AES.AESEncrypt(FixMusicValue), null, null);
                    if (!ContainKey(FixMusicMaxNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            FixMusicMaxNodeName, AES.AESEncrypt(FixMusicMaxValue), null, null);

                    if (!ContainKey(ContactExportNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            ContactExportNodeName, AES.AESEncrypt(ContactExportValue), null, null);
                    if (!ContainKey(ContactExportMaxNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName,  RootName,
                            ContactExportMaxNodeName, AES.AESEncrypt(ContactExportMaxValue), null, null);

                    if (!ContainKey(VideoNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            VideoNodeName, AES.AESEncrypt(VideoValue), null, null);
                    if (!ContainKey(VideoMaxNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            VideoMaxNodeName, AES.AESEncrypt(VideoMaxValue), null, null);

                    

                    //android
                    if (!ContainKey(AndroidMediaNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName,  RootName,
                            AndroidMediaNodeName, AES.AESEncrypt(AndroidMediaValue), null, null);
                    if (!ContainKey(AndroidMediaMaxNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            AndroidMediaMaxNodeName, AES.AESEncrypt(AndroidMediaMaxValue), null, null);

                    if (!ContainKey(AndroidPhotoNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName,  RootName,
                            AndroidPhotoNodeName, AES.AESEncrypt(AndroidPhotoValue), null, null);
                    if (!ContainKey(AndroidPhotoMaxNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName,  RootName,
                            AndroidPhotoMaxNodeName, AES.AESEncrypt(AndroidPhotoMaxValue), null, null);

                    if (!ContainKey(AndroidFixMusicNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName,  RootName,
                            AndroidFixMusicNodeName, AES.AESEncrypt(AndroidFixMusicValue), null, null);
                    if (!ContainKey(AndroidFixMusicMaxNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            AndroidFixMusicMaxNodeName, AES.AESEncrypt(AndroidFixMusicMaxValue), null, null);

                    if (!ContainKey(AndroidContactExportNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            AndroidContactExportNodeName, AES.AESEncrypt(AndroidContactExportValue), null, null);
                    if (!ContainKey(AndroidContactExportMaxNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            AndroidContactExportMaxNodeName, AES.AESEncrypt(AndroidContactExportMaxValue), null, null);

                    if (!ContainKey(AndroidVideoNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            AndroidVideoNodeName, AES.AESEncrypt(AndroidVideoValue), null, null);
                    if (!ContainKey(AndroidVideoMaxNodeName))
                        XmlHelper.CreateXmlNodeByXPath(
                            TryUseFullFileName, RootName,
                            AndroidVideoMaxNodeName, AES.AESEncrypt(AndroidVideoMaxValue), null, null);
                    
                }

            }
            catch (Exception ex)
            {
                // A failure partway through leaves the nodes written so far in place; a later call
                // reaches the existing-file branch and adds whatever is still missing.
                System.Diagnostics.Trace.WriteLine("CreateTryUseConfigFile:" + ex.ToString());
                return false;
            }
            return iRet;
        }

        /// <summary>
        /// The key is concatenated without escaping, and "//" searches for descendants, so "Photo"
        /// gives "//TryUsePrinciple//Photo" and matches that element at any depth under the root.
        /// </summary>
        private static string GetXPath(string key)
        {
            return "//TryUsePrinciple//" + key;
        }
        /// <summary>
        /// 获取剩余次数
        /// Read left times
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int ReadLeftTimes(string key)
        {

            // An empty key, a missing node, empty decrypted text or a non-integer value all return
            // 0, so 0 means either "used up" or "unknown".
            if (!String.IsNullOrEmpty(key))
            {
                string _xPath = GetXPath(key);
                // Reads the node text, decrypts it, then parses the result as a decimal integer.
                string values = AES.AESDecrypt(XmlHelper.GetXmlNodeInnerTextByXpath(TryUseFullFileName, _xPath));
                if (!String.IsNullOrEmpty(values))
                {
                    try
                    {
                        return int.Parse(values);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("ReadLeftTimesByKey:" + ex.ToString());
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Looks up the same feature's Max node by appending "Max" to the key; failure cases return
        /// 0, as in ReadLeftTimes.
        /// </summary>
        public static int ReadMaxTimes(string key)
        {

            if (!String.IsNullOrEmpty(key))
            {
                string _xPath = GetXPath(key + "Max");
                string values = AES.AESDecrypt(XmlHelper.GetXmlNodeInnerTextByXpath(TryUseFullFileName, _xPath));
                if (!String.IsNullOrEmpty(values))
                {
                    try
                    {
                        return int.Parse(values);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("ReadLeftTimesByKey:" + ex.ToString());
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// 写入剩余次数
        /// Write left times 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void WriteLeftTimes(string key, int value)
        {
            // An empty key is ignored. The value is stored as encrypted decimal text, and failures
            // are traced rather than thrown, so the caller cannot tell that a write failed.
            if (!String.IsNullOrEmpty(key))
            {
                string _xPath = GetXPath(key);
                try
                {
                    XmlHelper.UpdateXmlNodeByXPath(TryUseFullFileName, _xPath, key, AES.AESEncrypt(value.ToString()));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("WriteLeftTimes:" + ex.ToString());
                }
            }
        }
        /// <summary>
        /// 是否包含key
        /// Whether containt key 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool ContainKey(string key)
        {
            // Tests only that the node exists, without decrypting or parsing its value; unlike the
            // read and write methods, it does not check for an empty key.
            System.Xml.XmlNode TryUseXmlNode;
            string _xPath = GetXPath(key);
            TryUseXmlNode = XmlHelper.GetXmlNodeByXpath(TryUseFullFileName, _xPath);
            if (TryUseXmlNode != null)
            {
                return true;
            }
            return false;
        }
    }
}
