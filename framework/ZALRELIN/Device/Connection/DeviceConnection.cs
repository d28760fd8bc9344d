using System;
using System.ComponentModel.Design;

namespace ZALRELIN.Device.Connection
{
    /// <summary>
    /// Base of the device connections. Each operation runs as a task that calls the matching Do
    /// method. BeginConnected is raised here, before the connect task runs; DoConnect sets Status
    /// and raises Connected and EndConnected as it gets there.
    /// </summary>
    public abstract class DeviceConnection : IDeviceConnection
    {
        private readonly ServiceContainer services = new ServiceContainer();
        private AsyncTask connectTask;

        protected DeviceConnection(IDeviceBaseInfo deviceInfo, DeviceConnectionMode mode)
        {
            DeviceInfo = deviceInfo;
            Mode = mode;
        }

        public event DeviceConnectingEventHandler BeginConnected;

        public event DeviceConnectingEventHandler EndConnected;

        public event ConnectionStepChangedEventHandler ConnectStepChanged;

        public event EventHandler Connected;

        public event EventHandler DisConnected;

        public event EventHandler<DeviceShutdowningEventArgs> Shutdowning;

        public IDeviceBaseInfo DeviceInfo { get; private set; }

        public DeviceConnectionMode Mode { get; protected set; }

        public DeviceConnectionStatus Status { get; protected set; }

        public bool IsOnline
        {
            get { return Status == DeviceConnectionStatus.Connected; }
        }

        /// <summary>
        /// Events held back by BeginPreventEvents until EndPreventEvents.
        /// </summary>
        protected PreventingEvents PreventedEvents { get; private set; }

        public abstract DeviceConnectPrepareStatus ConnectPrepareCheck();

        public IAsyncTask BeginConnect(DeviceConnectionToStatus toStatus = DeviceConnectionToStatus.Unknown, IntPtr wndOwner = default(IntPtr),
            ConnectionOptions options = ConnectionOptions.None, SyncCompletedHandler completed = null, object userState = null)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                return DoConnect(t, toStatus, wndOwner, options);
            }, null, completed, userState);
            connectTask = task;
            OnBeginConnected(new DeviceConnectingEventArgs(task, Status, false));
            task.Start();
            return task;
        }

        public void CancelConnect()
        {
            AsyncTask task = connectTask;
            if (task != null)
            {
                task.Cancel();
            }
        }

        public IAsyncTask DisConnect(SyncCompletedHandler completed, object userState)
        {
            return Run(DoDisConnect, completed, userState);
        }

        public IAsyncTask WaitReady(WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options,
            SyncCompletedHandler completed = null, object userState = null)
        {
            return Run(t => DoWaitReady(t, expectState, wndOwner, options), completed, userState);
        }

        public IAsyncTask RetryAuth(SyncCompletedHandler completed, object userState)
        {
            return Run(DoRetryAuth, completed, userState);
        }

        /// <summary>
        /// Shutdowning is raised first; when a handler cancels it the task fails and the device is
        /// left running.
        /// </summary>
        public IAsyncTask Shutdown(DeviceShutdownKind kind, SyncCompletedHandler completed = null, object userState = null)
        {
            return Run(delegate (AsyncTask t)
            {
                DeviceShutdowningEventArgs e = new DeviceShutdowningEventArgs(kind);
                OnShutdowning(e);
                return !e.Cancel && DoShutdown(t, kind);
            }, completed, userState);
        }

        public void BeginPreventEvents(PreventingEvents events)
        {
            PreventedEvents |= events;
        }

        /// <summary>
        /// Ends the hold. Nothing is queued while events are held, so raise has nothing to hand on
        /// here; a connection that queues them raises them when it is true.
        /// </summary>
        public virtual void EndPreventEvents(bool raise)
        {
            PreventedEvents = PreventingEvents.None;
        }

        protected abstract bool DoConnect(IAsyncTaskExecution task, DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options);

        protected abstract bool DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options);

        /// <summary>
        /// Goes offline; DisConnected is raised when the device was online.
        /// </summary>
        protected virtual bool DoDisConnect(IAsyncTaskExecution task)
        {
            bool wasOnline = IsOnline;
            Status = DeviceConnectionStatus.Disconnected;
            if (wasOnline)
            {
                OnDisConnected(EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// Waits again for the device to trust this computer.
        /// </summary>
        protected virtual bool DoRetryAuth(IAsyncTaskExecution task)
        {
            return DoWaitReady(task, WaitReadyState.Trusted, IntPtr.Zero, ConnectionOptions.None);
        }

        /// <summary>
        /// A connection that cannot restart or shut its device down fails the request.
        /// </summary>
        protected virtual bool DoShutdown(IAsyncTaskExecution task, DeviceShutdownKind kind)
        {
            return false;
        }

        protected virtual void OnBeginConnected(DeviceConnectingEventArgs e)
        {
            DeviceConnectingEventHandler handler = BeginConnected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnEndConnected(DeviceConnectingEventArgs e)
        {
            DeviceConnectingEventHandler handler = EndConnected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnConnected(EventArgs e)
        {
            EventHandler handler = Connected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnDisConnected(EventArgs e)
        {
            EventHandler handler = DisConnected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnConnectStepChanged(ConnectionStepChangedEventArgs e)
        {
            ConnectionStepChangedEventHandler handler = ConnectStepChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnShutdowning(DeviceShutdowningEventArgs e)
        {
            EventHandler<DeviceShutdowningEventArgs> handler = Shutdowning;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private IAsyncTask Run(Func<AsyncTask, bool> work, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                return work(t);
            }, null, completed, userState);
            task.Start();
            return task;
        }

        #region IServiceContainer

        public void AddService(Type serviceType, object serviceInstance)
        {
            services.AddService(serviceType, serviceInstance);
        }

        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            services.AddService(serviceType, serviceInstance, promote);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            services.AddService(serviceType, callback);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            services.AddService(serviceType, callback, promote);
        }

        public void RemoveService(Type serviceType)
        {
            services.RemoveService(serviceType);
        }

        public void RemoveService(Type serviceType, bool promote)
        {
            services.RemoveService(serviceType, promote);
        }

        public object GetService(Type serviceType)
        {
            return services.GetService(serviceType);
        }

        #endregion
    }
}
