using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The helper app a device runs for the program.
    /// </summary>
    public interface IDaemonManager
    {
        string PackageName { get; }

        string Version { get; }

        /// <summary>
        /// Raised when the helper app asks the user to grant it root.
        /// </summary>
        event EventHandler ElevationRootConfirm;
    }
}
