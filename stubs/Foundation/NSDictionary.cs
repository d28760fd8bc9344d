// Stand-in for Xamarin.Mac's Foundation.NSDictionary: a key/value plist, read from and written to XML property-list files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Foundation
{
	public class NSDictionary : NSObject
	{
		internal readonly Dictionary<string, NSObject> Entries = new Dictionary<string, NSObject>();

		/// <summary>Reads an XML property list whose root is a dict; null when the file is missing or not such a list.</summary>
		public static NSDictionary FromFile(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			try
			{
				using (Stream stream = File.OpenRead(path))
				{
					return Load(stream);
				}
			}
			catch (XmlException e)
			{
				System.Diagnostics.Trace.WriteLine("NSDictionary.FromFile " + path + ": " + e.Message);
				return null;
			}
		}

		internal static NSDictionary Load(Stream stream)
		{
			XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
			using (XmlReader reader = XmlReader.Create(stream, settings))
			{
				XElement root = XDocument.Load(reader).Root;
				XElement first = root == null ? null : (root.Name == "plist" ? root.Elements().FirstOrDefault() : root);
				return first == null ? null : Read(first) as NSDictionary;
			}
		}

		public NSObject ObjectForKey(NSObject key)
		{
			NSObject value;
			return key != null && Entries.TryGetValue(key.ToString(), out value) ? value : null;
		}

		public bool WriteToFile(string path, bool useAuxiliaryFile)
		{
			try
			{
				string target = useAuxiliaryFile ? path + ".tmp" : path;
				using (Stream stream = File.Create(target))
				{
					Save(stream);
				}
				if (useAuxiliaryFile)
				{
					if (File.Exists(path))
					{
						File.Delete(path);
					}
					File.Move(target, path);
				}
				return true;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("NSDictionary.WriteToFile " + path + ": " + e.Message);
				return false;
			}
		}

		internal void Save(Stream stream)
		{
			new XDocument(
				new XDocumentType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null),
				new XElement("plist", new XAttribute("version", "1.0"), Write(this))).Save(stream);
		}

		private static NSObject Read(XElement e)
		{
			switch (e.Name.LocalName)
			{
				case "dict":
					NSDictionary dict = new NSDictionary();
					XElement[] children = e.Elements().ToArray();
					for (int i = 0; i + 1 < children.Length; i += 2)
					{
						dict.Entries[children[i].Value] = Read(children[i + 1]);
					}
					return dict;
				case "array":
					NSArray array = new NSArray();
					foreach (XElement child in e.Elements())
					{
						array.Items.Add(Read(child));
					}
					return array;
				case "integer":
					return new NSNumber(long.Parse(e.Value, CultureInfo.InvariantCulture));
				case "real":
					return new NSNumber(double.Parse(e.Value, CultureInfo.InvariantCulture));
				case "true":
					return new NSNumber(true);
				case "false":
					return new NSNumber(false);
				default:
					// string, date and data keep their text
					return new NSString(e.Value);
			}
		}

		private static XElement Write(NSObject value)
		{
			NSDictionary dict = value as NSDictionary;
			if (dict != null)
			{
				XElement e = new XElement("dict");
				foreach (KeyValuePair<string, NSObject> pair in dict.Entries)
				{
					e.Add(new XElement("key", pair.Key), Write(pair.Value));
				}
				return e;
			}
			NSArray array = value as NSArray;
			if (array != null)
			{
				return new XElement("array", array.Items.Select(Write));
			}
			NSNumber number = value as NSNumber;
			if (number != null)
			{
				if (number.Value is bool)
				{
					return new XElement((bool)number.Value ? "true" : "false");
				}
				return new XElement(number.Value is long ? "integer" : "real", number.ToString());
			}
			return new XElement("string", value == null ? string.Empty : value.ToString());
		}
	}
}
