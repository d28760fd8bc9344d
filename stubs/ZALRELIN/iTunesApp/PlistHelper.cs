// Stand-in for the iTunes host kit's property-list reader (the iTunes preferences): XML plists as dictionaries, lists, strings, numbers, dates and bytes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace ZALRELIN.iTunesApp
{
	public static class PlistHelper
	{
		/// <summary>The root value of an XML plist: a Dictionary&lt;string, object&gt; for a dict; null when unreadable.</summary>
		public static object readPlist(string path)
		{
			try
			{
				XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
				using (XmlReader reader = XmlReader.Create(path, settings))
				{
					XElement root = XDocument.Load(reader).Root;
					XElement first = root == null ? null : root.Elements().FirstOrDefault();
					return first == null ? null : Read(first);
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException || e is XmlException || e is FormatException || e is UnauthorizedAccessException))
				{
					throw;
				}
				System.Diagnostics.Trace.WriteLine("PlistHelper.readPlist " + path + ": " + e.Message);
				return null;
			}
		}

		/// <summary>A UTF-16 string held in a data value (little-endian unless bigEndian), without trailing NULs.</summary>
		public static string GetStringFromBase64ByteArray(byte[] data, bool bigEndian)
		{
			Encoding encoding = bigEndian ? Encoding.BigEndianUnicode : Encoding.Unicode;
			return encoding.GetString(data).TrimEnd('\0');
		}

		private static object Read(XElement e)
		{
			switch (e.Name.LocalName)
			{
				case "dict":
					Dictionary<string, object> dict = new Dictionary<string, object>();
					XElement[] children = e.Elements().ToArray();
					for (int i = 0; i + 1 < children.Length; i += 2)
					{
						dict[children[i].Value] = Read(children[i + 1]);
					}
					return dict;
				case "array":
					return e.Elements().Select(Read).ToList();
				case "integer":
					return long.Parse(e.Value, CultureInfo.InvariantCulture);
				case "real":
					return double.Parse(e.Value, CultureInfo.InvariantCulture);
				case "true":
					return true;
				case "false":
					return false;
				case "date":
					return DateTime.Parse(e.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
				case "data":
					return Convert.FromBase64String(string.Concat(e.Value.Where(c => !char.IsWhiteSpace(c))));
				default:
					return e.Value;
			}
		}
	}
}
