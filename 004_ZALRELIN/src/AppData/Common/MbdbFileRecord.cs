using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.AppData.Common
{
    /// <summary>
    /// An entry of a backup's manifest; Key is the name the file is kept under.
    /// </summary>
    public class MbdbFileRecord
    {
        public string Key;
        public string Domain;
        public string Path;
        public MbdbFileType FileType;
    }
}
