using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace DORLAVIO.Configuration
{
    /// <summary>
    /// An ini file of [section] key=value lines. It is read once when opened; every write saves
    /// the whole file again.
    /// </summary>
    public class IniConfig : IDisposable
    {
        private readonly string fileName;
        private readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> sections =
            new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        public IniConfig(string fileName)
        {
            this.fileName = fileName;
            if (!File.Exists(fileName))
                return;
            List<KeyValuePair<string, string>> keys = null;
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                    continue;
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    keys = GetSection(line.Substring(1, line.Length - 2).Trim(), true);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (keys != null && eq > 0)
                    keys.Add(new KeyValuePair<string, string>(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()));
            }
        }

        /// <summary>The ini file's path.</summary>
        public string FileName
        {
            get { return fileName; }
        }

        public string ReadValue(string section, string key, string defaultValue)
        {
            List<KeyValuePair<string, string>> keys = GetSection(section, false);
            int index = keys == null ? -1 : keys.FindIndex(k => string.Equals(k.Key, key, StringComparison.OrdinalIgnoreCase));
            return index < 0 ? defaultValue : keys[index].Value;
        }

        public void WriteValue(string section, string key, string value)
        {
            lock (sections)
                Write(section, key, value);
        }

        private void Write(string section, string key, string value)
        {
            List<KeyValuePair<string, string>> keys = GetSection(section, true);
            int index = keys.FindIndex(k => string.Equals(k.Key, key, StringComparison.OrdinalIgnoreCase));
            KeyValuePair<string, string> pair = new KeyValuePair<string, string>(key, value ?? string.Empty);
            if (index < 0)
                keys.Add(pair);
            else
                keys[index] = pair;
            Save();
        }

        public int ReadInt(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(ReadValue(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public void WriteInt(string section, string key, int value)
        {
            WriteValue(section, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool ReadBool(string section, string key, bool defaultValue)
        {
            string value = ReadValue(section, key, null);
            bool result;
            if (bool.TryParse(value, out result))
                return result;
            return ReadInt(section, key, defaultValue ? 1 : 0) != 0;
        }

        public void WriteBool(string section, string key, bool value)
        {
            WriteInt(section, key, value ? 1 : 0);
        }

        public DateTime ReadDateTime(string section, string key, DateTime defaultValue)
        {
            DateTime value;
            return DateTime.TryParse(ReadValue(section, key, null), CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : defaultValue;
        }

        public void WriteDateTime(string section, string key, DateTime value)
        {
            WriteValue(section, key, value.ToString("s", CultureInfo.InvariantCulture));
        }

        public void DeleteSection(string section)
        {
            lock (sections)
                if (sections.RemoveAll(s => string.Equals(s.Key, section, StringComparison.OrdinalIgnoreCase)) > 0)
                Save();
        }

        public void Dispose()
        {
        }

        private List<KeyValuePair<string, string>> GetSection(string section, bool create)
        {
            int index = sections.FindIndex(s => string.Equals(s.Key, section, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
                return sections[index].Value;
            if (!create)
                return null;
            List<KeyValuePair<string, string>> keys = new List<KeyValuePair<string, string>>();
            sections.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(section, keys));
            return keys;
        }

        private void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> section in sections)
            {
                text.Append('[').Append(section.Key).AppendLine("]");
                foreach (KeyValuePair<string, string> pair in section.Value)
                    text.Append(pair.Key).Append('=').AppendLine(pair.Value);
            }
            string dir = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(fileName, text.ToString());
        }
    }
}
