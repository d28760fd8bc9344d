using ZALRELIN.Device;

namespace ZALRELIN.UI.MediaPlay
{
    /// <summary>
    /// Play list free generated playlist
    /// </summary>
    public enum PlayListKind
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// Has been stored on the equipment playlist
        /// </summary>
        Device,
        /// <summary>
        /// Have iTunes playlist
        /// </summary>
        Library,
        /// <summary>
        /// There is a file set through
        /// </summary>
        File
    }
}
