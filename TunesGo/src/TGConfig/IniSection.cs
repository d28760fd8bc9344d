using DORLAVIO.Configuration;

namespace TGConfig
{
    /// <summary>One [section] of the program's ini file.</summary>
    public class IniSection
    {
        private readonly IniConfig ini;
        private readonly string name;

        public IniSection(IniConfig ini, string name)
        {
            this.ini = ini;
            this.name = name;
        }

        public string Read(string key, string defaultValue)
        {
            return ini.ReadValue(name, key, defaultValue);
        }

        public void Write(string key, string value)
        {
            ini.WriteValue(name, key, value);
        }

        public int ReadInt(string key, int defaultValue)
        {
            return ini.ReadInt(name, key, defaultValue);
        }

        public void WriteInt(string key, int value)
        {
            ini.WriteInt(name, key, value);
        }

        public bool ReadBool(string key, bool defaultValue)
        {
            return ini.ReadBool(name, key, defaultValue);
        }

        public void WriteBool(string key, bool value)
        {
            ini.WriteBool(name, key, value);
        }
    }
}
