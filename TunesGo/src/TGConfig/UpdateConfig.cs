namespace TGConfig
{
    /// <summary>[Update]</summary>
    public class UpdateConfig
    {
        private readonly IniSection ini;

        public UpdateConfig(IniSection ini)
        {
            this.ini = ini;
        }

        public bool AutoCheck
        {
            get { return ini.ReadBool("AutoCheck", true); }
            set { ini.WriteBool("AutoCheck", value); }
        }
    }
}
