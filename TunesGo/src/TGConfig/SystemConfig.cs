using ZALRELIN.Configuration;

namespace TGConfig
{
    /// <summary>[System]: language, skin, product and user state.</summary>
    public class SystemConfig : SystemSettings
    {
        private readonly IniSection ini;

        public SystemConfig(IniSection ini)
        {
            this.ini = ini;
        }

        public string DefaultLanguage
        {
            get { return ini.Read("DefaultLanguage", "ENG"); }
            set { ini.Write("DefaultLanguage", value); }
        }

        public string DefaultSkin
        {
            get { return ini.Read("DefaultSkin", "Default"); }
            set { ini.Write("DefaultSkin", value); }
        }

        public int ProductId
        {
            get { return ini.ReadInt("ProductId", 0); }
        }

        public string ProductFullName
        {
            get { return ini.Read("ProductFullName", "TunesGo"); }
        }

        /// <summary>1 licensed, 0 signed in without a licence, -1 signed out.</summary>
        public int UserAuth
        {
            get { return ini.ReadInt("UserAuth", -1); }
            set { ini.WriteInt("UserAuth", value); }
        }

        public bool ShowDownloadiTunes
        {
            get { return ini.ReadBool("ShowDownloadiTunes", true); }
        }

        /// <summary>Ids of USB devices that are not phones, joined by ';'.</summary>
        public string NonPhoneDeviceID
        {
            get { return ini.Read("NonPhoneDeviceID", string.Empty); }
            set { ini.Write("NonPhoneDeviceID", value); }
        }
    }
}
