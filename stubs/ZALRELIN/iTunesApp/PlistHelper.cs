// Stand-in for the iTunes host kit's property-list reader (the iTunes preferences), handed on to the framework's plist reader.
using System;
using System.Text;
using ZALRELIN.Serialization;

namespace ZALRELIN.iTunesApp
{
	public static class PlistHelper
	{
		/// <summary>The root dict of a plist as a Dictionary&lt;string, object&gt; (dicts, lists, strings, numbers, dates and bytes); null when unreadable.</summary>
		public static object readPlist(string path)
		{
			try
			{
				return NSDictionary.FromFile(path);
			}
			catch (Exception e)
			{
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
	}
}
