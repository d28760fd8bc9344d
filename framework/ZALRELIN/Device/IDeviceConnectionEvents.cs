using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Events of a device connection. They may be raised on a worker thread.
    /// </summary>
    public interface IDeviceConnectionEvents
    {
        /// <summary>
        /// Raised when a connect starts, with the connect task before it runs.
        /// </summary>
        event DeviceConnectingEventHandler BeginConnected;

        /// <summary>
        /// Raised when a connect ends, with the status it reached.
        /// </summary>
        event DeviceConnectingEventHandler EndConnected;

        event ConnectionStepChangedEventHandler ConnectStepChanged;

        event EventHandler Connected;

        event EventHandler DisConnected;

        /// <summary>
        /// Raised before the device restarts or shuts down; a handler may cancel it.
        /// </summary>
        event EventHandler<DeviceShutdowningEventArgs> Shutdowning;
    }
}
