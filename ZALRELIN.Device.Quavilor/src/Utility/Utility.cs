/*
 * Static helpers for device data. ParseXMLContent copies an XML file to a temp file with the
 * characters XML forbids removed, loads it, and fills a typed object by reflection, matching
 * element names to property names. The other methods turn numbers counted from the Unix epoch into
 * local DateTime values and map folder names to SmsSendState values.
 */
namespace ZALRELIN.Device.Quavilor.Utility
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using ZALRELIN.Device.Quavilor.Serialization;

    internal class Utility
    {
        /// <summary>
        /// 0x7b2 is 1970, so this is the Unix epoch. Its Kind is Unspecified, which ToLocalTime
        /// treats as UTC.
        /// </summary>
        private static readonly DateTime originalDateTime = new DateTime(0x7b2, 1, 1, 0, 0, 0);
        private static object syncGetXMLObj = new object();
        private static object syncParseXMLObj = new object();

        public static T ParseXMLContent<T>(string xmlPath)
        {
            object syncParseXMLObj = Utility.syncParseXMLObj;
            // Makes ParseXMLContent calls run one at a time. This matters because the temp copy is
            // named only after the source file name, so two calls for files with the same name
            // would share one temp path.
            lock (syncParseXMLObj)
            {
                // Any stale copy at this path is deleted first, and the finally block deletes the
                // copy again when the call ends.
                string cleanedXmlPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(xmlPath));
                if (File.Exists(cleanedXmlPath))
                {
                    File.Delete(cleanedXmlPath);
                }
                try
                {
                    // An empty path skips parsing and falls through to return default(T).
                    if (!string.IsNullOrEmpty(xmlPath))
                    {
                        byte[] buffer = new byte[0x10000];
                        int count = 0;
                        // Matches a high surrogate with no low one after it, a low surrogate with
                        // no high one before it, and any char outside tab, LF, CR and U+0020 to
                        // U+FFFD. Valid surrogate pairs survive because both halves lie inside
                        // that range.
                        Regex regex = new Regex(@"[\uD800-\uDBFF](?![\uDC00-\uDFFF])|(?<![\uD800-\uDBFF])[\uDC00-\uDFFF]|[^\u0009\u000A\u000D\u0020-\uFFFD]");
                        // One stateful Decoder used across all reads keeps a UTF-8 sequence that
                        // is split at a 64 KB boundary intact, and GetMaxCharCount sizes chars for
                        // the largest possible chunk.
                        Decoder decoder = Encoding.UTF8.GetDecoder();
                        char[] chars = new char[Encoding.UTF8.GetMaxCharCount(0x10000)];
                        using (FileStream stream = File.Create(cleanedXmlPath))
                        {
                            using (FileStream stream2 = File.OpenRead(xmlPath))
                            {
                                while ((count = stream2.Read(buffer, 0, 0x10000)) > 0)
                                {
                                    string s = regex.Replace(new string(chars, 0, decoder.GetChars(buffer, 0, count, chars, 0)), "");
                                    byte[] bytes = Encoding.UTF8.GetBytes(s);
                                    stream.Write(bytes, 0, bytes.Length);
                                }
                            }
                        }
                        XmlDocument document = new XmlDocument();
                        // With no resolver, loading does not fetch external DTDs or entities.
                        document.XmlResolver = null;
                        document.Load(cleanedXmlPath);
                        XmlElement documentElement = document.DocumentElement;
                        Type type = typeof(T);
                        // Type.Name of a generic type omits its type arguments, so this compares
                        // against "ParseBase`1" and matches any type deriving directly from
                        // ParseBase, whatever its item type. Such a T is built directly from the
                        // root's child nodes.
                        if (type.BaseType.Name == typeof(ParseBase<T>).Name)
                        {
                            return (T) Activator.CreateInstance(type, new object[] { documentElement.ChildNodes });
                        }
                        // Otherwise T needs a public parameterless constructor. Each public
                        // property is then filled from the direct child of the root whose name
                        // matches exactly, compared case-sensitively.
                        T local = Activator.CreateInstance<T>();
                        foreach (PropertyInfo info in type.GetProperties())
                        {
                            object obj3 = null;
                            if (info.PropertyType.BaseType.Name == typeof(ParseBase<T>).Name)
                            {
                                // For PhoneBookData, the child element named groupList becomes a
                                // groupList built from its child nodes; a missing element leaves
                                // the property null.
                                XmlElement elementByName = GetElementByName(documentElement, info.Name);
                                if (elementByName != null)
                                {
                                    obj3 = Convert.ChangeType(Activator.CreateInstance(info.PropertyType, new object[] { elementByName.ChildNodes }), info.PropertyType);
                                }
                            }
                            else if (info.PropertyType.IsClass)
                            {
                                // Other class-typed properties need their element to exist. A
                                // missing one throws, the catch traces it, and the whole call
                                // returns default(T).
                                XmlElement element2 = GetElementByName(documentElement, info.Name);
                                object obj4 = Activator.CreateInstance(info.PropertyType);
                                foreach (XmlElement element3 in element2.ChildNodes)
                                {
                                    foreach (PropertyInfo info2 in info.PropertyType.GetProperties())
                                    {
                                        // Nested properties are matched by element name, and array
                                        // or generic types are skipped. Strings and primitives
                                        // take the element text, so an element RecordID with text
                                        // 5 sets an int RecordID to 5; any other type is built
                                        // from the element's child nodes and needs a constructor
                                        // taking XmlNodeList.
                                        if ((element3.Name == info2.Name) && (!info2.PropertyType.IsArray && !info2.PropertyType.IsGenericType))
                                        {
                                            if (info2.PropertyType.IsPrimitive || (info2.PropertyType == typeof(string)))
                                            {
                                                obj3 = Convert.ChangeType(element3.InnerText, info2.PropertyType);
                                            }
                                            else
                                            {
                                                obj3 = Convert.ChangeType(Activator.CreateInstance(info2.PropertyType, new object[] { element3.ChildNodes }), info2.PropertyType);
                                            }
                                            info2.SetValue(obj4, obj3, null);
                                        }
                                    }
                                }
                                obj3 = obj4;
                            }
                            else
                            {
                                // Value-type properties get their default value, such as 0 for an
                                // int, without reading any XML.
                                obj3 = Activator.CreateInstance(info.PropertyType);
                            }
                            info.SetValue(local, obj3, null);
                        }
                        return local;
                    }
                }
                catch (Exception exception)
                {
                    // Any failure, including malformed XML, is traced and gives default(T), and a
                    // partly filled object is discarded.
                    Trace.WriteLine(exception);
                }
                finally
                {
                    if (File.Exists(cleanedXmlPath))
                    {
                        File.Delete(cleanedXmlPath);
                    }
                }
            }
            return default(T);
        }

        private static XmlElement GetElementByName(XmlElement element, string name)
        {
            if (element.HasChildNodes)
            {
                foreach (XmlElement element2 in element.ChildNodes)
                {
                    if (element2.Name == name)
                    {
                        return element2;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The input is in milliseconds. Positive values up to 9999999999 are taken as seconds and
        /// converted to milliseconds. For example, 1500000000 becomes 1500000000000 ms.
        /// </summary>
        public static DateTime UTCToDateTime(double seconds)
        {
            // Zero gives DateTime.MinValue.
            if (seconds != 0.0)
            {
                // A millisecond stamp such as 1600000000000 is above the cutoff and passes
                // unchanged, and negative values are not scaled.
                if ((seconds <= 9999999999.0) && (seconds > 0.0))
                {
                    seconds *= 1000.0;
                }
                DateTime time = originalDateTime;
                // The limit is the span from the epoch to a moment just below DateTime.MaxValue,
                // which keeps AddMilliseconds inside the DateTime range; a larger input returns
                // DateTime.MinValue.
                if ((new DateTime(0x270f, 12, 0x1f, 0x17, 0x3b, 0x3b) - originalDateTime).TotalMilliseconds >= seconds)
                {
                    return time.AddMilliseconds(seconds).ToLocalTime();
                }
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Works like UTCToDateTime but always counts seconds, with no scaling. For example, 86400
        /// gives one day after the epoch in local time, while 0 or any value past the limit gives
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime UTCToDateTimeAddSeconds(double seconds)
        {
            if (seconds != 0.0)
            {
                DateTime time = originalDateTime;
                if ((new DateTime(0x270f, 12, 0x1f, 0x17, 0x3b, 0x3b) - originalDateTime).TotalSeconds >= seconds)
                {
                    return time.AddSeconds(seconds).ToLocalTime();
                }
            }
            return DateTime.MinValue;
        }

        public static SmsSendState GetSentSate(string folder)
        {
            // Lowercasing first makes matching ignore case, so "Inbox" gives Receive. An unknown
            // name gives SmsSendState.None, and a null folder throws before the switch.
            switch (folder.ToLower())
            {
                case "outbox":
                    return SmsSendState.CanceledForSent;

                case "sent":
                    return SmsSendState.Sent;

                case "inbox":
                    return SmsSendState.Receive;

                case "draft":
                    return SmsSendState.WaitForSent;
            }
            return SmsSendState.None;
        }
    }
}
