namespace TGConfig
{
    /// <summary>[Notification]: which phone events the program tells of.</summary>
    public class NotificationConfig
    {
        private readonly IniSection ini;

        public NotificationConfig(IniSection ini)
        {
            this.ini = ini;
        }

        public bool USBInsert
        {
            get { return ini.ReadBool("USBInsert", true); }
            set { ini.WriteBool("USBInsert", value); }
        }

        public bool LowBattery
        {
            get { return ini.ReadBool("LowBattery", true); }
            set { ini.WriteBool("LowBattery", value); }
        }

        public bool FullBattery
        {
            get { return ini.ReadBool("FullBattery", true); }
            set { ini.WriteBool("FullBattery", value); }
        }

        public bool SMS
        {
            get { return ini.ReadBool("SMS", true); }
            set { ini.WriteBool("SMS", value); }
        }

        public bool CallIn
        {
            get { return ini.ReadBool("CallIn", true); }
            set { ini.WriteBool("CallIn", value); }
        }
    }
}
