namespace TGConfig
{
    /// <summary>[DeviceMediaPath]: the folders on an Android phone's card that media go to (Preferences' defaults).</summary>
    public class DeviceMediaPathConfig
    {
        private readonly IniSection ini;

        public DeviceMediaPathConfig(IniSection ini)
        {
            this.ini = ini;
        }

        /// <summary>Write to the phone's own card.</summary>
        public bool SyncToDeviceCard
        {
            get { return ini.ReadBool("SyncToDeviceCard", true); }
            set { ini.WriteBool("SyncToDeviceCard", value); }
        }

        /// <summary>Write to the extra (SD) card.</summary>
        public bool SyncToDeviceExtendCard
        {
            get { return ini.ReadBool("SyncToDeviceExtendCard", false); }
            set { ini.WriteBool("SyncToDeviceExtendCard", value); }
        }

        public string MusicPath
        {
            get { return ini.Read("MusicPath", "/Music"); }
            set { ini.Write("MusicPath", value); }
        }

        public string VideoPath
        {
            get { return ini.Read("VideoPath", "/Video"); }
            set { ini.Write("VideoPath", value); }
        }

        public string PodCastsPath
        {
            get { return ini.Read("PodCastsPath", "/Podcast"); }
            set { ini.Write("PodCastsPath", value); }
        }

        public string TVShowsPath
        {
            get { return ini.Read("TVShowsPath", "/TVShows"); }
            set { ini.Write("TVShowsPath", value); }
        }

        public string iTunesUPath
        {
            get { return ini.Read("iTunesUPath", "/iTunesU"); }
            set { ini.Write("iTunesUPath", value); }
        }
    }
}
