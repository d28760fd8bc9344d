using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// Reads and writes the records of one kind as a list in an XML file; a missing file holds none.
    /// </summary>
    public static class RecordFile
    {
        public static List<T> Read<T>(string fileName)
        {
            return ReadOne<List<T>>(fileName) ?? new List<T>();
        }

        public static void Write<T>(string fileName, List<T> records)
        {
            WriteOne(fileName, records);
        }

        /// <summary>The one object the file holds, or the default when there is no file.</summary>
        public static T ReadOne<T>(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return default(T);
            }
            using (FileStream stream = File.OpenRead(fileName))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static void WriteOne<T>(string fileName, T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            using (FileStream stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }
    }
}
