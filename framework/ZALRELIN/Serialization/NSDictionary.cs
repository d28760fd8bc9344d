using System.Collections.Generic;
using Claunia.PropertyList;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// A property-list dictionary (binary, XML or text plist, read by plist-cil). Its values are
    /// NSDictionary, NSArray, string, long, double, bool, DateTime, byte[] or, for archive
    /// references, ulong.
    /// </summary>
    public class NSDictionary : Dictionary<string, object>
    {
        public static NSDictionary FromFile(string path)
        {
            return (NSDictionary)FromObject(PropertyListParser.Parse(path));
        }

        public NSArray TryGetArray(string key, NSArray defaultValue = null)
        {
            object value;
            return this.TryGetValue(key, out value) && value is NSArray ? (NSArray)value : defaultValue;
        }

        internal static object FromObject(NSObject value)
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
                return number.isBoolean() ? number.ToBool() : number.isInteger() ? (object)number.ToLong() : number.ToDouble();
            }
            if (value is NSString)
            {
                return ((NSString)value).Content;
            }
            if (value is NSDate)
            {
                return ((NSDate)value).Date;
            }
            if (value is NSData)
            {
                return ((NSData)value).Bytes;
            }
            if (value is UID)
            {
                return ((UID)value).ToUInt64();
            }
            return null;
        }
    }
}
