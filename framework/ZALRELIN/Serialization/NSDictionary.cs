using System;
using System.Collections.Generic;
using System.IO;
using Claunia.PropertyList;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// A dictionary of a property list (read and written by the plist-cil package). Values are strings,
    /// long/double/bool, byte[], DateTime, NSArray, NSDictionary, or the package's UID in keyed archives.
    /// </summary>
    public class NSDictionary : Dictionary<string, object>
    {
        /// <summary>The dictionary the data holds (any format is recognised), or null when it holds none.</summary>
        public static NSDictionary FromData(byte[] data, NSPropertyListFormat format)
        {
            return FromObject(PropertyListParser.Parse(data)) as NSDictionary;
        }

        public static NSDictionary FromFile(string fileName)
        {
            return File.Exists(fileName) ? FromData(File.ReadAllBytes(fileName), NSPropertyListFormat.Binary) : null;
        }

        public static NSDictionary FromStream(Stream stream)
        {
            using (MemoryStream data = new MemoryStream())
            {
                stream.CopyTo(data);
                return FromData(data.ToArray(), NSPropertyListFormat.Binary);
            }
        }

        /// <summary>The value of the key as T (numbers are converted), or the default when it is missing or of another kind.</summary>
        public T TryGetValue<T>(string key, T defaultValue)
        {
            object value;
            if (!this.TryGetValue(key, out value) || value == null)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public NSDictionary TryGetDict(string key, NSDictionary defaultValue = null)
        {
            return this.TryGetValue(key, defaultValue);
        }

        public NSArray TryGetArray(string key, NSArray defaultValue = null)
        {
            return this.TryGetValue(key, defaultValue);
        }

        public string TryGetString(string key)
        {
            return this.TryGetValue<string>(key, null);
        }

        /// <summary>The first key whose value is the given one.</summary>
        public bool TryFindKey(object value, out string key)
        {
            foreach (KeyValuePair<string, object> pair in this)
            {
                if (Equals(pair.Value, value))
                {
                    key = pair.Key;
                    return true;
                }
            }
            key = null;
            return false;
        }

        public byte[] ToData(NSPropertyListFormat format)
        {
            NSObject root = ToObject(this);
            if (format == NSPropertyListFormat.Binary)
            {
                return BinaryPropertyListWriter.WriteToArray(root);
            }
            return System.Text.Encoding.UTF8.GetBytes(root.ToXmlPropertyList());
        }

        public void Save(string fileName, NSPropertyListFormat format)
        {
            File.WriteAllBytes(fileName, this.ToData(format));
        }

        private static object FromObject(NSObject value)
        {
            Claunia.PropertyList.NSDictionary dictionary = value as Claunia.PropertyList.NSDictionary;
            if (dictionary != null)
            {
                NSDictionary result = new NSDictionary();
                foreach (KeyValuePair<string, NSObject> pair in dictionary)
                {
                    result[pair.Key] = FromObject(pair.Value);
                }
                return result;
            }
            Claunia.PropertyList.NSArray array = value as Claunia.PropertyList.NSArray;
            if (array != null)
            {
                NSArray result = new NSArray();
                foreach (NSObject item in array)
                {
                    result.Add(FromObject(item));
                }
                return result;
            }
            NSNumber number = value as NSNumber;
            if (number != null)
            {
                return number.isBoolean() ? (object)number.ToBool() : number.isInteger() ? (object)number.ToLong() : number.ToDouble();
            }
            if (value is NSString)
            {
                return value.ToString();
            }
            if (value is NSData)
            {
                return ((NSData)value).Bytes;
            }
            if (value is NSDate)
            {
                return ((NSDate)value).Date;
            }
            return value;
        }

        private static NSObject ToObject(object value)
        {
            NSDictionary dictionary = value as NSDictionary;
            if (dictionary != null)
            {
                Claunia.PropertyList.NSDictionary result = new Claunia.PropertyList.NSDictionary();
                foreach (KeyValuePair<string, object> pair in dictionary)
                {
                    result.Add(pair.Key, ToObject(pair.Value));
                }
                return result;
            }
            NSArray array = value as NSArray;
            if (array != null)
            {
                Claunia.PropertyList.NSArray result = new Claunia.PropertyList.NSArray(array.Count);
                foreach (object item in array)
                {
                    result.Add(ToObject(item));
                }
                return result;
            }
            if (value is int || value is uint || value is ushort || value is byte)
            {
                return new NSNumber(Convert.ToInt64(value));
            }
            return value as NSObject ?? NSObject.Wrap(value);
        }
    }
}
