namespace TGConfig
{
    /// <summary>[SMS]</summary>
    public class SMSConfig
    {
        private readonly IniSection ini;

        public SMSConfig(IniSection ini)
        {
            this.ini = ini;
        }

        /// <summary>The width of the send panel; 0 keeps the page's own.</summary>
        public int PanelWidth
        {
            get { return ini.ReadInt("PanelWidth", 0); }
            set { ini.WriteInt("PanelWidth", value); }
        }
    }
}
