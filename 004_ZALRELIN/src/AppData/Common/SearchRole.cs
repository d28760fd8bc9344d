using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.AppData.Common
{
    /// <summary>
    /// Which entries of a backup's manifest a search takes: of the given types, in the domain (if
    /// set), whose relative path contains one of RelativePaths (if set).
    /// </summary>
    public class SearchRole
    {
        public MbdbFileType SearchType;
        public string Domain;
        public string[] RelativePaths;
    }
}
