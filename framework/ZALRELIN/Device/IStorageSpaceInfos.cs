using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The phone memory, card and external card of a device.
    /// </summary>
    public interface IStorageSpaceInfos : IMobileReadSync
    {
        IStorageSpaceInfo Memory { get; }

        IStorageSpaceInfo Card { get; }

        IStorageSpaceInfo ExternalCard { get; }

        event EventHandler MountedChanged;

        /// <summary>
        /// Callers leave out the arguments they do not need.
        /// </summary>
        new IAsyncTask Load(SyncCompletedHandler completed = null, object userState = null);
    }
}
