using System;
using System.ComponentModel.Design;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The link to one device. Its services hold objects kept per device, such as the wipe manager.
    /// </summary>
    public interface IDeviceConnection : IDeviceConnectionEvents, IServiceContainer
    {
        IDeviceBaseInfo DeviceInfo { get; }

        DeviceConnectionMode Mode { get; }

        DeviceConnectionStatus Status { get; }

        bool IsOnline { get; }

        DeviceConnectPrepareStatus ConnectPrepareCheck();

        IAsyncTask BeginConnect(DeviceConnectionToStatus toStatus = DeviceConnectionToStatus.Unknown, IntPtr wndOwner = default(IntPtr),
            ConnectionOptions options = ConnectionOptions.None, SyncCompletedHandler completed = null, object userState = null);

        void CancelConnect();

        IAsyncTask DisConnect(SyncCompletedHandler completed, object userState);

        IAsyncTask WaitReady(WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options,
            SyncCompletedHandler completed = null, object userState = null);

        IAsyncTask RetryAuth(SyncCompletedHandler completed, object userState);

        IAsyncTask Shutdown(DeviceShutdownKind kind, SyncCompletedHandler completed = null, object userState = null);

        void BeginPreventEvents(PreventingEvents events);

        void EndPreventEvents(bool raise);
    }
}
