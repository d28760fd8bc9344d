/*
 * Drives the UI for connecting one mobile device and switches which page a page control shows as
 * the connection moves along. StartConnect stores the device, subscribes to its connection events,
 * shows the connecting page and starts a connect task that differs for Android and other
 * platforms. Each event handler checks that the hosting form is usable and hands its work through
 * SafeInvoke or SafeBeginInvoke to a matching method. That method either updates the connecting
 * page's step text and progress or calls ShowPage, which creates most sub-pages the first time
 * they are needed and reuses them. Final statuses are sent to analytics, and a completed
 * connection raises OnConnectSuccess through DoConnectSuccess. DeamonConfirmPage hosts a
 * daemon-install page that is sized to fill it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Syromex;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.Common;
using ZALRELIN.Device;
using DORLAVIO.Localization;
using DORLAVIO.Ctrls;
using DrFone.RootHelper;
using System.Drawing;
using TunesGo.DeviceRes.App;
using TunesGo.DeviceRes.Transfer;
using Syromex.DrFone.USBDebugGuide;


namespace TunesGo.Connection
{
  public class ConnectPage : BasePage
  {
    #region Variables And Properties

    #region Variables And Properties
    /// <summary>
    /// Task returned by the latest StartConnect. It is cancelled by the connecting page's cancel
    /// button and by the replug steps, and it stays null if BeginConnect returned null.
    /// </summary>
    private IAsyncTask connectTask;
    /// <summary>
    /// The connecting and error pages are built in the constructor and always exist. The other page
    /// fields stay null until SafeShowPage first needs them.
    /// </summary>
    private ConnectingPage connectingPage;
    private ConnectErrorPage connectErrorPage;
    private SetupSleepPage sleepPage;
    private SetupAuthPage authPage;
    private USBDebugPage usbDebugPage;
    private DeamonConfirmPage deamonPage;
    private iOSSetupAuthPage iosAuthPage;
    private iOSNeedPasswordPage passwordPage;
    private iOSRecoveryPage recoveryPage;
    /// <summary>
    /// Makes the Android USB-debug analytics events fire once per attempt. It is set when
    /// WaitGetUsbDebuggingStatus is first seen, cleared (with an "opened" event) when a later step
    /// differs, and reset by StartConnect.
    /// </summary>
    private bool isEnteredUsbDebugPage = false;
    /// <summary>
    /// Makes the Android trust-page analytics event fire once per attempt. Only StartConnect resets
    /// it.
    /// </summary>
    private bool isEnteredAuthPage = false;
    /// <summary>
    /// Occurs when [on connect success].
    /// </summary>
    public event MethodInvoker OnConnectSuccess;

    /// <summary>
    /// Occurs when [on connect cancel].
    /// </summary>
    public event MethodInvoker OnConnectCancel;
    #endregion

    #endregion

    #region Constructor


    /// <summary>
    /// The design-time controls must exist before LoadDevicePages, because the pages are added to
    /// devicePages.
    /// </summary>
    public ConnectPage()
    {
      InitializeComponent();

      LoadDevicePages();
    }

    #region Load Device Pages
    /// <summary>
    /// Builds the two permanent pages from the inherited device field as it is at this moment.
    /// OnSafeConnectStepChanged later fills in connectingPage.Device if that was null.
    /// </summary>
    private void LoadDevicePages()
    {
      devicePages.BeginUpdate();
      // The finally block closes the BeginUpdate batch even if a page constructor throws.
      try
      {
        connectingPage = new ConnectingPage(device);
        connectingPage.CancelConnectEvent += new EventHandler(connectingPage_CancelConnect);
        devicePages.Pages.Add(connectingPage);

        connectErrorPage = new ConnectErrorPage(device);
        connectErrorPage.RetryConnect += new EventHandler(connectErrorPage_RetryConnect);
        devicePages.Pages.Add(connectErrorPage);
      }
      finally
      {
        devicePages.EndUpdate();
      }
    }

    #endregion

    #region RegisteEvent

    /// <summary>
    /// Each handler is removed before it is added. Repeated calls, one per StartConnect, therefore
    /// leave exactly one subscription per event. Removing a new delegate that has the same target
    /// and method detaches the earlier one.
    /// </summary>
    public void RegisterEvent()
    {
      if (device == null)
      {
        return;
      }

      device.Connection.BeginConnected -= new DeviceConnectingEventHandler(device_BeginConnect);
      device.Connection.EndConnected -= new DeviceConnectingEventHandler(device_EndConnected);
      device.Connection.ConnectStepChanged -= new ConnectionStepChangedEventHandler(device_ConnectStepChanged);
      device.Connection.Connected -= new EventHandler(device_Connected);

      device.Connection.BeginConnected += new DeviceConnectingEventHandler(device_BeginConnect);
      device.Connection.EndConnected += new DeviceConnectingEventHandler(device_EndConnected);
      device.Connection.ConnectStepChanged += new ConnectionStepChangedEventHandler(device_ConnectStepChanged);
      device.Connection.Connected += new EventHandler(device_Connected);
    }


    /// <summary>
    /// Returns true only when the control sits on a form whose handle exists and which is not being
    /// or already disposed. Marshalled calls are skipped otherwise.
    /// </summary>
    private bool ThisIsAvailable()
    {
      Form form = FindForm();
      return form != null && form.IsHandleCreated && !form.Disposing && !form.IsDisposed;
    }

    /// <summary>
    /// Subscribes to the task's completion before the page switch, so a timeout on this attempt
    /// reaches OnConnectTaskCompleted. Unlike the other handlers it marshals synchronously and does
    /// not check ThisIsAvailable.
    /// </summary>
    void device_BeginConnect(object sender, DeviceConnectingEventArgs e)
    {
      e.Task.Completed += new SyncCompletedHandler(OnConnectTaskCompleted);

      SafeInvoke(new EventHandler(SafeDeviceBeginConnect), sender, e);
    }

    private void SafeDeviceBeginConnect(object sender, EventArgs e)
    {
      ShowPage(DevicePageType.Connecting);
    }

    /// <summary>
    /// Availability is checked here before queuing and again when the queued call runs, because the
    /// form can close in between.
    /// </summary>
    void OnConnectTaskCompleted(object sender, SyncCompletedEventArgs e)
    {
      if (!ThisIsAvailable())
      {
        return;
      }

      SafeBeginInvoke(
        new SyncCompletedHandler(OnSafeConnectTaskCompleted),
        sender, e);
    }

    /// <summary>
    /// Android completions are ignored here, since their outcome arrives through EndConnected. For
    /// other platforms, only a timeout while the device reports DFU or Recovery mode changes the
    /// page.
    /// </summary>
    private void OnSafeConnectTaskCompleted(object sender, SyncCompletedEventArgs e)
    {
      if (!ThisIsAvailable())
      {
        return;
      }

      if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
      {
        return;
      }

      if (e.Status == TaskCompletedStatus.Timeout)
      {
        if (device.Connection.DeviceInfo.WorkingMode == DeviceWorkingMode.DFU ||
          device.Connection.DeviceInfo.WorkingMode == DeviceWorkingMode.Recovery)
        {
          ShowPage(DevicePageType.Recovery);
        }
      }
    }

    /// <summary>
    /// Marshals asynchronously, so the event source is not held up while the page changes and
    /// analytics run.
    /// </summary>
    private void device_EndConnected(object sender, DeviceConnectingEventArgs e)
    {
      if (!ThisIsAvailable())
      {
        return;
      }

      SafeBeginInvoke(new DeviceConnectingEventHandler(OnSafeEndConnected), sender, e);
    }

    /// <summary>
    /// Turns the final connection status into a page. Success leaves the current page alone,
    /// because that path continues through device_Connected. Fail, Canceled and any unlisted status
    /// all show the error page. Analytics are sent for every status unless the device is gone or
    /// all devices are closed.
    /// </summary>
    private void OnSafeEndConnected(Object sender, DeviceConnectingEventArgs e)
    {
      if (device == null || DeviceManager.IsClosedAlldevice)
      {
        return;
      }
      switch (e.Status)
      {
        case DeviceConnectionStatus.Success:
          System.Diagnostics.Trace.WriteLine(string.Format("++++++device {0} connect success!", this.device.DeviceInfo.DisplayName));
          break;
        case DeviceConnectionStatus.Fail:
          ShowPage(DevicePageType.ConnectFailed);
          break;
        case DeviceConnectionStatus.NeedDebug:
          ShowPage(DevicePageType.NeedDebugMode);
          break;
        case DeviceConnectionStatus.NeedAuth:
          ShowPage(DevicePageType.NeedAuth);
          break;
        case DeviceConnectionStatus.NeedPassword:
          ShowPage(DevicePageType.Password);
          break;
        case DeviceConnectionStatus.Canceled:
          ShowPage(DevicePageType.ConnectFailed);
          break;
        default:
          ShowPage(DevicePageType.ConnectFailed);
          break;
      }
      DeviceConnectedDataCollection(e);
    }
    /// <summary>
    /// True when the USB device node has a non-empty WPD name. DeviceInfo is cast directly to
    /// IUSBDeviceBaseInfo.
    /// </summary>
    public bool isMount
    {
      get
      {
        return (!string.IsNullOrEmpty(((IUSBDeviceBaseInfo)device.Connection.DeviceInfo).DeviceNode.WpdName));
      }

    }
    /// <summary>
    /// Sends two reports: an experience record named "Connectd_Complete" and an analytics record.
    /// Brand falls back to Manufacturer when Brand is empty. Any exception is logged and swallowed,
    /// so reporting cannot stop the page switch that has already happened.
    /// </summary>
    private void DeviceConnectedDataCollection(DeviceConnectingEventArgs e)
    {
      try
      {

        if (device != null && device.Connection.DeviceInfo != null)
        {
          SimpleDataCollectHelper.CollectExpData(
        "Connectd_Complete",
        SimpleDataCollectHelper.GetKeyValuePair("ConnectedState", e.Status.ToString()),
        SimpleDataCollectHelper.GetKeyValuePair("DeviceBrand",
          string.IsNullOrEmpty(device.Connection.DeviceInfo.Brand) ? device.Connection.DeviceInfo.Manufacturer : device.Connection.DeviceInfo.Brand),
        SimpleDataCollectHelper.GetKeyValuePair("DeviceType", device.Connection.DeviceInfo.OSPlatform.ToString()),
        SimpleDataCollectHelper.GetKeyValuePair("DeviceSystemVersion", device.Connection.DeviceInfo.OSVersion.ToString()),
        SimpleDataCollectHelper.GetKeyValuePair("IsMount", isMount?"1":"0")
        );

        }
        else
        {
          // When there is no device info, the same fields are sent empty, and the iTunes version
          // is added.
          SimpleDataCollectHelper.CollectExpData(
        "Connectd_Complete",
        SimpleDataCollectHelper.GetKeyValuePair("ConnectedState", e.Status.ToString()),
        SimpleDataCollectHelper.GetKeyValuePair("DeviceBrand", string.Empty),
        SimpleDataCollectHelper.GetKeyValuePair("DeviceType", string.Empty),
        SimpleDataCollectHelper.GetKeyValuePair("DeviceSystemVersion", string.Empty),
        SimpleDataCollectHelper.GetKeyValuePair("iTunesVersion", Global.ItunesVersion()),
        SimpleDataCollectHelper.GetKeyValuePair("IsMount", isMount?"1":"0")
        );

        }

        {
          string GA_DeviceBrandTypeKey = "DeviceBrandType";
          string GA_DeviceType = "DeviceType";
          string GA_SystemVersionKey = "SystemVersion";
          string GA_IsMountKey = "IsMount";
          string GA_ConnectedState = "ConnectedState";
          string GA_DeviceBrand = "DeviceBrand";
          // Every analytics key is prefixed with this platform string. For example, if
          // GetDevicePlatform returned P, the keys become PDeviceBrandType, PDeviceType and so on,
          // and the event name becomes PDevice.
          string AppName = GACollectHelper.GetDevicePlatform(device);

          string GA_Con_SuccessKey = "ConnectSuccess";
          GA_DeviceBrandTypeKey = AppName + GA_DeviceBrandTypeKey;
          GA_DeviceType = AppName + GA_DeviceType;
          GA_SystemVersionKey = AppName + GA_SystemVersionKey;
          GA_IsMountKey = AppName + GA_IsMountKey;
          GA_ConnectedState = AppName + GA_ConnectedState;
          GA_DeviceBrand = AppName + GA_DeviceBrand;

          GA_Con_SuccessKey = AppName + GA_Con_SuccessKey;

          // Dictionary.Add throws on a duplicate key. The keys stay distinct because each suffix
          // differs and all share one prefix.
          Dictionary<string, string> maps = new Dictionary<string, string>();
          if (device != null && device.Connection.DeviceInfo != null)
          {
            maps.Add(GA_DeviceBrandTypeKey, device.Connection.DeviceInfo.Model);
            maps.Add(GA_DeviceType, device.Connection.DeviceInfo.OSPlatform.ToString());
            maps.Add(GA_SystemVersionKey, device.Connection.DeviceInfo.OSVersion.ToString());
            maps.Add(GA_IsMountKey, isMount ? "1" : "0");
            maps.Add(GA_ConnectedState, e.Status.ToString());
            maps.Add(GA_DeviceBrand, string.IsNullOrEmpty(device.Connection.DeviceInfo.Brand) ? device.Connection.DeviceInfo.Manufacturer : device.Connection.DeviceInfo.Brand);
          }
          else
          {
            maps.Add(GA_DeviceBrandTypeKey, string.Empty);
            maps.Add(GA_DeviceType, string.Empty);
            maps.Add(GA_SystemVersionKey, string.Empty);
            maps.Add(GA_IsMountKey, isMount ? "1" : "0");
            maps.Add(GA_ConnectedState, e.Status.ToString());
            maps.Add(GA_DeviceBrand, string.Empty);
          }
          // The ConnectSuccess key carries an empty value. Its presence alone marks a successful
          // connection.
          if (e.Status == DeviceConnectionStatus.Success)
          {
            maps.Add(GA_Con_SuccessKey, "");
          }

          //google analycis

          GACollectHelper.CollectDataByThread(AppName + "Device", maps);
        }
      }
      catch (Exception exc) { Loger.Write(exc); }
    }

    /// <summary>
    /// If a transfer page is open, its destination device has this device's serial number, and the
    /// phone is waiting for its passcode, a warning is shown synchronously before the normal step
    /// handling is queued. Any exception is written to the trace and the step is dropped.
    /// </summary>
    private void device_ConnectStepChanged(object sender, ConnectionStepChangedEventArgs e)
    {

      try
      {
        if (!ThisIsAvailable())
        {
          return;
        }

        if (TransferPage.Instance != null
              && device.DeviceInfo.SerialNumber == TransferPage.Instance.DestDevice.DeviceInfo.SerialNumber
              && ConnectionStep.WaitPasswordConfirm == e.Step)
        {
          SafeInvoke(new MethodInvoker(() =>
          {
            MsgBox.ShowWarn(String.Format(ML.GetText("INF_PhoneTransfer_HasPasswordProtected",
              "MobileTrans could not connect to the phone because it is locked with a passcode. You must enter your passcode on the {0} first."), device.DeviceInfo.DisplayName));
          }));
        }

        SafeBeginInvoke(
          new ConnectionStepChangedEventHandler(OnSafeConnectStepChanged),
          sender, e);
      }
      catch (Exception exc)
      {
        Trace.WriteLine("<ConnectStepChanged> Error: " + exc.Message);
      }
    }

    /// <summary>
    /// Steps that arrive after the device is online are ignored, so late step events cannot pull
    /// the UI away from a finished connection.
    /// </summary>
    private void OnSafeConnectStepChanged(object sender, ConnectionStepChangedEventArgs e)
    {
      if (device == null || device.Connection.IsOnline)
      {
        return;
      }

      if (connectingPage.Device == null)
      {
        connectingPage.Device = device;
      }

      Trace.WriteLine(String.Format("......device_ConnectStepChanged Step: {0}", e.Step));

      string displayName = device.DeviceInfo.DisplayName;

      // A trust-confirmation dialog that belongs to this device is closed once the step has moved
      // past WaitConfirmingTrust.
      if (e.Step != ConnectionStep.WaitConfirmingTrust
            && RootNoticeForm.Instance != null
            && RootNoticeForm.Instance.showAuthForm != null
            && ReferenceEquals(RootNoticeForm.Instance.Device, device))
      {
        RootNoticeForm.Instance.showAuthForm.Close();
        RootNoticeForm.Instance.showAuthForm = null;
      }
      // Leaving the USB-debug step after entering it is counted as the user having enabled USB
      // debugging.
      if (isEnteredUsbDebugPage && e.Step != ConnectionStep.WaitGetUsbDebuggingStatus)
      {
        isEnteredUsbDebugPage = false;
        GACollectHelper.CollectData("AndroidConnect", "Android_USBDebug_Open2", "");
        GACollectHelper.CommitUsbDebugOpenedDevice(device);
      }
      // Most steps only change the connecting page's text. The initializing, USB-debug, trust,
      // password, recovery-image and daemon-confirm steps also switch pages.
      switch (e.Step)
      {
        case ConnectionStep.None:
          connectingPage.StepInfo = ML.GetText("TaskState.None", "Waiting");
          break;
        case ConnectionStep.SearchDriver:
          connectingPage.StepInfo = String.Format(ML.GetText("DriverInstallStep.SearchDriver", "Searching {0} driver"), displayName);
          break;
        case ConnectionStep.DownloadDriver:
          connectingPage.StepInfo = String.Format(ML.GetText("DriverInstallStep.DownloadDriver", "Downloading {0} driver"), displayName);
          break;
        case ConnectionStep.InstallDriverAndWaitReplug:
          connectingPage.StepInfo = String.Format(ML.GetText("DriverInstallStep.InstallDriver", "Installing {0} driver"), displayName);
          break;
        case ConnectionStep.Decompress:
          connectingPage.StepInfo = String.Format(ML.GetText("DriverInstallStep.Decompress", "Decompressing driver files"), displayName);
          break;
        case ConnectionStep.StartSetup:
        case ConnectionStep.WaitConfirmingTrustRunSetup:
          connectingPage.StepInfo = ML.GetText("DriverInstallStep.InstallDaemon",
            "Installing Android driver on your device");
          break;
        case ConnectionStep.StartIntialize:
        case ConnectionStep.Intializing:
          connectingPage.StepInfo = String.Format(ML.GetText("DriverInstallStep.InitializeDevice", "Initializing device"), displayName);
          ShowPage(DevicePageType.Connecting);
          break;
        case ConnectionStep.WaitGetUsbDebuggingStatus:
          ShowPage(DevicePageType.NeedDebugMode);
          if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android && isEnteredUsbDebugPage == false)
          {
            isEnteredUsbDebugPage = true;
            GACollectHelper.CollectData("AndroidConnect", "Android_USBDebug2", "");
          }
          break;
        // When a root notice form for this device is open, that form restarts its own
        // authorization flow instead of this control switching page.
        case ConnectionStep.WaitConfirmingTrust:
          if (RootNoticeForm.Instance != null && ReferenceEquals(RootNoticeForm.Instance.Device, device))
          {
            RootNoticeForm.Instance.RestartConnectNeedAuth();
          }
          else
          {
            ShowPage(DevicePageType.NeedAuth);
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android && isEnteredAuthPage == false)
            {
              isEnteredAuthPage = true;
              GACollectHelper.CollectData("AndroidConnect", "Android_Trust2", "");
            }
          }
          break;
        case ConnectionStep.WaitPasswordConfirm:
          ShowPage(DevicePageType.Password);
          break;
        case ConnectionStep.WaitPlugInSetup:
        case ConnectionStep.WaitPlugInStartIntialize:
          // Replug handling is skipped entirely while a root notice form exists.
          if (RootNoticeForm.Instance == null)
          {
            connectingPage.StepInfo = ML.GetText("DriverInstallStep.Replug", "Need replug");
            // When the status needs a replug for setup, the attempt is cancelled on both the
            // connection and the task, when StartConnect set one.
            if (device.Connection.Status == DeviceConnectionStatus.NeedReplugSetup)
            {
              device.Connection.CancelConnect();
              if (connectTask != null)
              {
                connectTask.Cancel();
              }
            }
          }
          break;
        case ConnectionStep.RestoringImage:
        case ConnectionStep.PreparedRecoveryMode:
          connectingPage.StepInfo = ML.GetText("INF_PhoneTransfer_Connecting_Hint", "Connecting...");
          ShowPage(DevicePageType.Connecting);
          break;
        // Shows a modal warning and leaves the active page unchanged.
        case ConnectionStep.InstallRenovoDevelopmentApp:
          MsgBox.ShowWarn(ML.GetText("INF_IsAllowUnMarketInstal", "To install applications directly from local computer, please enable \"Unknown sources\" on the phone by Settings > Applications > Unknown sources."));
          break;
        case ConnectionStep.WaitConfirmInstallDaemon:
          ShowPage(DevicePageType.ConfirmDeamonInstall);
          break;
        default:
          connectingPage.StepInfo = String.Format(ML.GetText("INF_DeviceConnecting1", "Connecting your {0}"), displayName);
          break;
      }
    }

    /// <summary>
    /// Cancels only the task and shows the error page. It does nothing when StartConnect produced
    /// no task.
    /// </summary>
    private void connectingPage_CancelConnect(object sender, EventArgs e)
    {
      if (connectTask != null)
      {
        connectTask.Cancel();
      }

      ShowPage(DevicePageType.ConnectFailed);
    }

    /// <summary>
    /// On Android it runs the root check and blocks until it finishes, then loads device info
    /// asynchronously, and LoadDeviceInfoCompleted calls DoConnectSuccess. On other platforms
    /// DoConnectSuccess runs at once, but only if the device is online. There is no marshalling
    /// here, so DoConnectSuccess and OnConnectSuccess run on the thread that raised this event or
    /// completed the load.
    /// </summary>
    public void device_Connected(object sender, EventArgs e)
    {
      if (!ThisIsAvailable())
      {
        return;
      }

      if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
      {
        ((BaseAsyncTask)AsyncTask.NewTask("CheckRootTask", new AsyncTaskFunc(DeviceRootCheckHelper.CheckRootStatus), null, device)).WaitDone();
        device.DeviceInfo.Load(new SyncCompletedHandler(LoadDeviceInfoCompleted), null);
      }
      else
      {
        if (device.Connection.IsOnline)
        {
          DoConnectSuccess();
        }
      }
    }

    /// <summary>
    /// Shows the error page only when a device is set and it is offline.
    /// </summary>
    public void device_Disconnected(object sender, EventArgs e)
    {
      if (device == null || device.Connection.IsOnline)
      {
        return;
      }

      ShowPage(DevicePageType.ConnectFailed);
    }

    private void LoadDeviceInfoCompleted(object sender, SyncCompletedEventArgs e)
    {
      DoConnectSuccess();
    }

    /// <summary>
    /// Records the connected device, writes its details to the trace, and rejects iOS devices with
    /// a major version of 4 or lower. For example, 4.3 has Major 4, shows the error page and raises
    /// no event, while 5.0 passes.
    /// </summary>
    private void DoConnectSuccess()
    {
      GACollectHelper.CommitConnectedDevice(this.device);
      if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
      {
        GACollectHelper.CollectData("AndroidConnect", "AndroidConnect_Success2", "");
      }

      if (device != null && device.Connection.IsOnline && device.DeviceInfo != null)
      {
        IDeviceInfo info = device.DeviceInfo;
        string message = string.Format("......device [{0}] connected. info is... platform: {1}; version: {2}; model: {3}; brand: {4}; manufacturer: {5}",
          info.DisplayName, info.OSPlatform, info.OSVersion, info.Model, info.Brand, info.Manufacturer);
        if (info.OSPlatform == MobilePlatformID.Android && device.DaemonManager != null)
        {
          message += "; daemonManager Version: " + device.DaemonManager.Version;
        }
        Trace.WriteLine(message);
      }

      if (device != null && device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS && device.Connection.DeviceInfo.OSVersion.Major <= 4)
      {
        Trace.WriteLine("<connection>iOS device's osversion is lower...");

        ShowPage(DevicePageType.ConnectFailed);
        return;
      }

      // The delegate is copied to a local, so an unsubscribe between the null check and the call
      // cannot leave a null to invoke.
      MethodInvoker handler = OnConnectSuccess;
      if (handler != null)
      {
        handler();
      }
    }

    #endregion

    #region ShowpPages

    /// <summary>
    /// A null device shows the error page, because UsbConnect maps to connectErrorPage. A new
    /// attempt starts when no page is active yet, the device differs from the current one, force is
    /// set, or the current device is offline. Calling again with the same online device while a
    /// page is shown only writes a trace line.
    /// </summary>
    public void StartConnect(IMobileDevice device, bool force = false)
    {
      // Tracing errors are swallowed so logging cannot block a connection attempt.
      try
      {
        if (device != null)
        {
          Trace.WriteLine("<TG_StartConnect> enter..");
          Trace.WriteLine(string.Format("<TG_StartConnect> info: {0}_{1}", device.Connection.IsOnline,
            device.Connection.DeviceInfo.DisplayName));
        }
      }
      catch { }

      if (device == null)
      {
        ShowPage(DevicePageType.UsbConnect);
        return;
      }

      if ((devicePages.ActivePage == null || !ReferenceEquals(this.device, device)) ||
        force || (devicePages.ActivePage != null && !device.Connection.IsOnline))
      {
        GACollectHelper.AddDeviceToConnectingList(device);
        // The once-per-attempt analytics flags are reset for the new attempt.
        isEnteredUsbDebugPage = false;
        isEnteredAuthPage = false;

        if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android && !device.Connection.IsOnline)
        {
          GACollectHelper.CollectData("AndroidConnect", "AndroidConnect2", "");
        }

        if (!ReferenceEquals(this.device, device))
        {
          this.device = device;
        }

        // Handlers are attached and the connecting page shown before BeginConnect, so events from
        // the new attempt find this control ready.
        RegisterEvent();

        ShowPage(DevicePageType.Connecting);

        // Android connects through the connection itself and needs the hosting form's handle.
        // Other platforms go through DeviceConnectionHelper.
        connectTask = (device.DeviceInfo.OSPlatform == MobilePlatformID.Android) ?
          device.Connection.BeginConnect(DeviceConnectionToStatus.Unknown, FindForm().Handle) : DeviceConnectionHelper.BeginConnect(device.Connection);

        if (null != connectTask)
        {
          // A progress handler is added to each new task, and it drives the connecting page's
          // progress value.
          connectTask.ProgressChanged += new ProgressChangedEventHandler(connectTask_ProgressChanged);
        }
      }
      else
      {
        System.Diagnostics.Trace.WriteLine("<TG_StartConnect> device no start connect...");
      }
    }

    /// <summary>
    /// Undoes RegisterEvent and cancels any ongoing connect on the connection. The device field
    /// keeps its value.
    /// </summary>
    public void ReleaseDeviceEvent()
    {
      if (device != null)
      {
        device.Connection.BeginConnected -= new DeviceConnectingEventHandler(device_BeginConnect);
        device.Connection.EndConnected -= new DeviceConnectingEventHandler(device_EndConnected);
        device.Connection.ConnectStepChanged -= new ConnectionStepChangedEventHandler(device_ConnectStepChanged);
        device.Connection.Connected -= new EventHandler(device_Connected);
        device.Connection.CancelConnect();
      }
    }

    private void connectTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      // Progress is dropped once all devices have been closed.
      if (DeviceManager.IsClosedAlldevice)
      {
        return;
      }

      SafeInvoke(new ProgressChangedEventHandler(SafeConnectProgressChanged), sender, e);
    }

    private void SafeConnectProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      if (connectingPage != null)
      {
        connectingPage.Progress = e.ProgressPercentage;
      }
    }

    /// <summary>
    /// Always goes through SafeInvoke, so any thread may call it.
    /// </summary>
    public void ShowPage(DevicePageType pageType)
    {
      SafeInvoke(new Action<DevicePageType>(SafeShowPage), pageType);
    }

    /// <summary>
    /// Lazily created pages are built with the device current at their creation and reused
    /// afterwards, even after StartConnect switches to another device.
    /// </summary>
    private void SafeShowPage(DevicePageType pageType)
    {
      switch (pageType)
      {
        case DevicePageType.Connecting:
          devicePages.ActivePage = connectingPage;
          break;
        case DevicePageType.Sleep:
          if (sleepPage == null)
          {
            sleepPage = new SetupSleepPage(device);
            sleepPage.TabStop = true;
            sleepPage.Visible = false;
            devicePages.Pages.Add(sleepPage);
          }
          devicePages.ActivePage = sleepPage;
          break;

        case DevicePageType.NeedAuth:
          // For platforms other than Android and iOS, the active page is left unchanged.
          switch (device.DeviceInfo.OSPlatform)
          {
            case MobilePlatformID.Android:
              if (authPage == null)
              {
                authPage = new SetupAuthPage(device);
                devicePages.Pages.Add(authPage);
              }
              devicePages.ActivePage = authPage;
              GACollectHelper.CommitAuthDevice(this.device);
              break;
            case MobilePlatformID.iOS:
              if (iosAuthPage == null)
              {
                iosAuthPage = new iOSSetupAuthPage(device);
                iosAuthPage.ExitSleep += new EventHandler(authPage_ExitSleep);
                devicePages.Pages.Add(iosAuthPage);
              }
              devicePages.ActivePage = iosAuthPage;
              break;
          }
          break;
        case DevicePageType.NeedDebugMode:
          // Returns early when the page is already showing, so repeated debug steps do not commit
          // the analytics event again.
          if (devicePages.ActivePage == usbDebugPage) return;
          if (usbDebugPage == null)
          {
            usbDebugPage = new USBDebugPage(device);
            devicePages.Pages.Add(usbDebugPage);
          }
          devicePages.ActivePage = usbDebugPage;
          GACollectHelper.CommitUsbDebugDevice(this.device);
          break;
        case DevicePageType.ConfirmDeamonInstall:
          // Unlike the other pages, the daemon page is removed and rebuilt whenever it is shown
          // from another page. It then picks up the current device and reruns its OnLoad setup.
          if (deamonPage != null && devicePages.ActivePage == deamonPage) return;
          if (deamonPage != null)
            devicePages.Pages.Remove(deamonPage);
          deamonPage = new DeamonConfirmPage(device);
          devicePages.Pages.Add(deamonPage);
          devicePages.ActivePage = deamonPage;
          break;
        case DevicePageType.Password:
          if (passwordPage == null)
          {
            passwordPage = new iOSNeedPasswordPage(device);
            passwordPage.ExitSleepEvent += new EventHandler(authPage_ExitSleep);
            devicePages.Pages.Add(passwordPage);
          }
          devicePages.ActivePage = passwordPage;
          break;
        case DevicePageType.Recovery:
          if (recoveryPage == null)
          {
            recoveryPage = new iOSRecoveryPage(device);
            devicePages.Pages.Add(recoveryPage);
          }
          devicePages.ActivePage = recoveryPage;
          break;
        // A failed connection and the no-device case share the error page.
        case DevicePageType.ConnectFailed:
        case DevicePageType.UsbConnect:
          devicePages.ActivePage = connectErrorPage;
          break;
        default:
          Trace.WriteLine("[ConnectForm] show page..." + pageType.ToString());
          break;
      }
    }
    #endregion

    #region Event Hander

    /// <summary>
    /// Waits for the disconnect to finish before forcing a new attempt, so the restart begins from
    /// an offline connection. With no device, the error page is simply shown again.
    /// </summary>
    private void connectErrorPage_RetryConnect(object sender, EventArgs e)
    {
      if (device != null)
      {
        device.Connection.DisConnect(null, null).WaitDone();
        StartConnect(device, true);
        return;
      }

      devicePages.ActivePage = connectErrorPage;
    }

    /// <summary>
    /// Raised by both the iOS trust page and the passcode page, and it forces a fresh connection
    /// attempt.
    /// </summary>
    void authPage_ExitSleep(object sender, EventArgs e)
    {
      StartConnect(device, true);
    }
    #endregion
    #endregion


    #region Finalization

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      devicePages = new DORLAVIO.Ctrls.GPageControl();
      ((System.ComponentModel.ISupportInitialize)(devicePages)).BeginInit();
      SuspendLayout();
      // 
      // devicePages
      // 
      devicePages.Dock = System.Windows.Forms.DockStyle.Fill;
      devicePages.Location = new System.Drawing.Point(0, 0);
      devicePages.Name = "devicePages";
      devicePages.Size = new System.Drawing.Size(894, 472);
      devicePages.TabStop = false;
      // 
      // ConnectPage
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      GControls.Add(devicePages);
      Name = "ConnectPage";
      Size = new System.Drawing.Size(894, 472);
      ((System.ComponentModel.ISupportInitialize)(devicePages)).EndInit();
      ResumeLayout(false);
    }
    #endregion

    private System.ComponentModel.IContainer components;
    private GPageControl devicePages;
    #endregion
  }

  /// <summary>
  /// Wraps an InstallDeamonMainPage for the daemon-confirm step. The inner page is built in OnLoad,
  /// not in the constructor, and stretched over the whole page.
  /// </summary>
  public class DeamonConfirmPage : BasePage
  {
    #region Variables And Properties
    private InstallDeamonMainPage deamonPage;
    private IMobileDevice curDevice;
    #endregion


    #region Constructor

    public DeamonConfirmPage(IMobileDevice device)
    {
      InitializeComponent();
      this.curDevice = device;
    }

    #endregion

    #region Event Override Methods

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // The USB vendor ID and manufacturer select what the inner page shows. Its Next button is
      // hidden because this page is driven by connection steps.
      int vid = (curDevice.Connection.DeviceInfo as IUSBDeviceBaseInfo).DeviceNode.VID;
      deamonPage = new InstallDeamonMainPage(vid, curDevice.Connection.DeviceInfo.Manufacturer);
      deamonPage.NextButtonVisible = false;
      deamonPage.PageBackColor = Color.White;
      deamonPage.SetBounds(0, 0, Width, Height);
      GControls.Add(deamonPage);
    }
    /// <summary>
    /// The null check is needed because the size can change before OnLoad creates the inner page.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      if (deamonPage != null)
        deamonPage.SetBounds(0, 0, Width, Height);
    }
    #endregion

    #region Finalization

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      SuspendLayout();
      // 
      // USBDebugPage
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      Name = "USBDebugPage";
      Size = new System.Drawing.Size(1128, 579);
      ResumeLayout(false);
    }
    #endregion

    private System.ComponentModel.IContainer components;
    #endregion
  }
}
