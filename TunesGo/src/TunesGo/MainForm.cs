/*
 * Runs the main window of a mobile-device manager. It keeps one current device in a static field
 * and gives each device its own page in mainPages, with navigation buttons that switch sections of
 * the active page. DeviceManager insert and remove events come in off the UI thread and are queued
 * onto the form. From there they pass through SafeDeviceInserted or SafeDeviceRemoved, then
 * CanChangeCurrentDevice and SwitchToDevice, to SetCurrentDevice, which updates the labels and
 * picks the page before a connect starts. WAF licence events and the current device's platform
 * together decide whether the buy and register buttons show. Shown starts a scan, licensing, an
 * update check and a sleep-prevention assertion, which closing releases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AppKit;
using Foundation;
using ObjCRuntime;
using Product.Sparkle;
using TunesGo.Controls;
using TunesGo.DeviceInfo;
using TunesGo.DeviceRes.App;
using TunesGo.DeviceRes.Music;
using TunesGo.DeviceRes.Video;
using TunesGo.Register;
using Syromex.AppFramework.Foundation;
using Syromex.AppFramework.Services;
using Syromex.CBS;
using Syromex.LiveUpdate;
using ZALRELIN;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI.Main;
using DORLAVIO.Ctrls;
using DORLAVIO.Forms;
using DORLAVIO.Localization;
using DORLAVIO.Reg;

namespace TunesGo
{
	/// <summary>
	/// Borderless host form: the title bar is hidden, and WMNCHitTest supplies dragging in its
	/// place.
	/// </summary>
	public class MainForm : GHostForm
	{
		/// <summary>
		/// Assigning here only stores the device and reloads the active page through
		/// Program.MainForm, so Program.MainForm must already be set. Unlike SetCurrentDevice, this
		/// changes no labels, buttons or connection handlers and does not pick a page.
		/// </summary>
		public static IMobileDevice CurrentDevice
		{
			get
			{
				return currentDevice;
			}
			set
			{
				currentDevice = value;
				Program.MainForm.LoadData();
			}
		}

		/// <summary>
		/// Gives false when there is no device or no DeviceInfo; any platform other than Android
		/// counts as iOS here.
		/// </summary>
		public static bool CurrentIsIOS
		{
			get
			{
				return !(MainForm.currentDevice == null || MainForm.currentDevice.DeviceInfo == null || MainForm.currentDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android);
			}
		}

		/// <summary>
		/// Set by OnMainContextMenuClosed, cleared by BtnMenu_MouseUp and read by
		/// BtnMenu_MouseDown, so one click cannot both close and reopen the menu.
		/// </summary>
		private bool mouseClosingMainMenu;

		/// <summary>
		/// Static, so every reader, including WAFCheckAuth and btnBuy_Click, sees the same device
		/// that SetCurrentDevice or the CurrentDevice setter last stored.
		/// </summary>
		private static IMobileDevice currentDevice;

		/// <summary>
		/// Runs in this order: build the controls, tag the buttons, then SetCurrentDevice(null).
		/// mainPages starts empty, so that call adds the first MainPage, bound to no device. Device
		/// events are subscribed last, once that page exists.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			// The change device button lies under the phone's icon, name and model, which draw over it and pass it their clicks.
			btnChangeDevice.SendToBack();
			foreach (Control control in new Control[] { gPanel1, imgDeviceIcn, lbDeviceName, labDebiceModal })
				control.Click += delegate { if (btnChangeDevice.Visible) btnChangeDevice.PerformClick(); };
			base.HideTitleBar = true;
			base.HideTitleText = true;
			Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
			// Width and height are each clamped on their own to the primary screen's working area,
			// so the window never starts larger than the screen.
			base.Size = new Size(Math.Min(workingArea.Width, base.Width), Math.Min(workingArea.Height, base.Height));
			// Tags go on before any click can arrive, because btnDevice_Click and SetCurrentDevice
			// cast each button's Tag to PageType.
			InitNavigateButtons();
			SetCurrentDevice(null);
			// DeviceManager raises these on its own threads; both handlers only queue work onto
			// the form.
			DeviceManager.DeviceInserted += DeviceManager_DeviceInserted;
			DeviceManager.DeviceRemoved += DeviceManager_DeviceRemoved;
		}

		/// <summary>
		/// The override runs each time a handle is created, so a recreated handle is registered
		/// again too.
		/// </summary>
		protected override void CreateHandle()
		{
			base.CreateHandle();
			// Registration needs a real window handle, so it happens only after base.CreateHandle
			// has built one.
			DeviceManager.RegisterUSBDevicesNotify(new HandleRef(this, Handle));
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (!base.Disposing && !base.IsDisposed)
			{
				switch (m.Msg)
				{
				// Window messages are handled only while the form is alive; base.WndProc always
				// runs first so the hit-test result it produced can be adjusted afterwards.
				case 132:
					// Message 132 is the non-client hit test; the form has no title bar, so
					// dragging is emulated here.
					WMNCHitTest(ref m);
					return;
				case 537:
					// Message 537 carries device arrival and removal notices for the USB
					// notification registered in CreateHandle.
					DeviceManager.WmDeviceChange(m.Msg, m.WParam, m.LParam);
					return;
				}
			}
		}

		/// <summary>
		/// Runs after base.WndProc has set m.Result, and rewrites only what the base gave.
		/// </summary>
		private void WMNCHitTest(ref Message m)
		{
			// Only results 1 (client area) and 2 (caption) are rewritten; border and corner
			// results pass through so resizing keeps working.
			if (!DesignMode && ((int)m.Result == 1 || (int)m.Result == 2))
			{
				// LParam packs the screen point: Point(int) takes the low 16 bits as X and the
				// high 16 bits as Y, and PointToClient then makes it form-relative. For example, a
				// client point of (400, 10) over no pressable control returns 2 (drag), while
				// (400, 30) returns 1. Column 0 stays client because X must be above 0.
				Point point = new Point((int)m.LParam);
				point = PointToClient(point);
				GControl controlAtPoint = GetControlAtPoint(point);
				if (controlAtPoint == null || !controlAtPoint.Pressable)
				{
					// A point over no pressable control within the top 25 pixels counts as
					// caption, so the window can be dragged there. That band matches the 25-pixel
					// offset of pnlGuide.
					if (point.X > 0 && point.X < base.ClientSize.Width && point.Y < 25)
					{
						m.Result = (IntPtr)2;
						return;
					}
					m.Result = (IntPtr)1;
					return;
				}
				// Pressable controls always get a client result so their clicks are not swallowed
				// by dragging.
				m.Result = (IntPtr)1;
			}
		}

		/// <summary>
		/// Works only on the active page. A page bound to another device is rebound through its
		/// Device setter and the method returns without calling LoadData; a page already on
		/// currentDevice is reloaded in place.
		/// </summary>
		private void LoadData()
		{
			IMainPage mainPage = mainPages.ActivePage as IMainPage;
			if (mainPage != null)
			{
				if (mainPage.Device != currentDevice)
				{
					mainPage.Device = currentDevice;
					return;
				}
				mainPage.LoadData();
			}
		}

		/// <summary>
		/// Devices are compared by reference. Passing null refreshes every page that is not yet
		/// bound to a device.
		/// </summary>
		public void RefreshData(IMobileDevice device, PageType pageType)
		{
			foreach (IMainPage mainPage in mainPages.Pages)
			{
				if (mainPage.Device == device)
				{
					mainPage.RefreshData(pageType);
				}
			}
		}

		/// <summary>
		/// Worked cases: current A offline and idle, new device B gives true; the same A again
		/// gives false; A online gives false whatever is passed in.
		/// </summary>
		private bool CanChangeCurrentDevice(IMobileDevice device)
		{
			// The current device is kept while it is online, being connected, or while a main page
			// is connecting. An offline current device gives way only to a different device.
			return currentDevice == null || (!currentDevice.Connection.IsOnline && currentDevice != device && currentDevice.Connection.Status != DeviceConnectionStatus.Connecting && !DeviceMainPage.IsConnecting);
		}

		/// <summary>
		/// Picks the page for the device: one already bound to it, otherwise the first unbound
		/// page, otherwise a new MainPage. SwitchToDevice and ShowNoDeviceInfo go through here, and
		/// it also refreshes the status labels.
		/// </summary>
		private void SetCurrentDevice(IMobileDevice device)
		{
			// The capability flags, buttons and labels below are reset only when the device really
			// changes. When the same device is passed in, only the name and status labels are
			// refreshed.
			if (currentDevice != device)
			{
				CheckWAFAuthorizationStatus();
				currentDevice = device;
				if (currentDevice != null)
				{
					((IDeviceConnectionEvents)currentDevice.Connection).BeginConnected -= new DeviceConnectingEventHandler(Connection_BeginConnected);
					((IDeviceConnectionEvents)currentDevice.Connection).EndConnected -= new DeviceConnectingEventHandler(Connection_EndConnected);
					((IDeviceConnectionEvents)currentDevice.Connection).BeginConnected += new DeviceConnectingEventHandler(Connection_BeginConnected);
					((IDeviceConnectionEvents)currentDevice.Connection).EndConnected += new DeviceConnectingEventHandler(Connection_EndConnected);
				}
				// The Information button is hidden on every real device change, whatever the
				// device supports.
				btnInfo.Visible = false;

				// A null device shows every section button. Otherwise each button needs its own
				// bit in Capacitabilities, for example 8 for Apps and 8192 for Music.
				btnApps.Visible = (currentDevice == null || ((long)currentDevice.Capacitabilities & 8L) == 8L);
				btnPhoto.Visible = (currentDevice == null || ((long)currentDevice.Capacitabilities & 4096L) == 4096L);
				btnMusic.Visible = (currentDevice == null || ((long)currentDevice.Capacitabilities & 8192L) == 8192L);
				btnVideo.Visible = (currentDevice == null || ((long)currentDevice.Capacitabilities & 16384L) == 16384L);
				if (currentDevice != null)
				{
					lbDeviceName.Text = currentDevice.Connection.DeviceInfo.DisplayName;
					imgDeviceIcn.Visible = (labDebiceModal.Visible = true);
					// Connected shows connected, Failed and Closed show failure, and any other
					// status, such as Connecting, shows the connecting hint.
					switch (currentDevice.Connection.Status)
					{
					case DeviceConnectionStatus.Connected:
						labDebiceModal.Text = ML.GetText("INF_Connected", "Connected");
						break;
					case DeviceConnectionStatus.Failed:
					case DeviceConnectionStatus.Closed:
						labDebiceModal.Text = ML.GetText("INF_ConnectFailed", "Connected fail");
						break;
					default:
						labDebiceModal.Text = ML.GetText("INF_PhoneTransfer_Connecting_Hint", "Connecting");
						break;
					}
				}
				else
				{
					imgDeviceIcn.Visible = false;
					lbDeviceName.Text = ML.GetText("INF_DeviceNotDetected", "Device not detected!");
					btnChangeDevice.Visible = false;
					imgDeviceIcn.Visible = (labDebiceModal.Visible = false);
				}
			}
			else
			{
				// Same device as before: the capability buttons and subscriptions stay as they
				// are, and only the name and status text are rewritten.
				if (currentDevice != null)
				{
					lbDeviceName.Text = currentDevice.Connection.DeviceInfo.DisplayName;
					imgDeviceIcn.Visible = (labDebiceModal.Visible = true);
					switch (currentDevice.Connection.Status)
					{
					case DeviceConnectionStatus.Connected:
						labDebiceModal.Text = ML.GetText("INF_Connected", "Connected");
						break;
					case DeviceConnectionStatus.Failed:
					case DeviceConnectionStatus.Closed:
						labDebiceModal.Text = ML.GetText("INF_ConnectFailed", "Connected fail");
						break;
					default:
						labDebiceModal.Text = ML.GetText("INF_PhoneTransfer_Connecting_Hint", "Connecting");
						break;
					}
				}
				else
				{
					imgDeviceIcn.Visible = false;
					lbDeviceName.Text = ML.GetText("INF_DeviceNotDetected", "Device not detected!");
					btnChangeDevice.Visible = false;
					imgDeviceIcn.Visible = (labDebiceModal.Visible = false);
				}
			}
			// This repeats the no-device reset whatever path was taken above, so a null device
			// always ends with the labels cleared.
			if (device == null)
			{
				imgDeviceIcn.Visible = false;
				lbDeviceName.Text = ML.GetText("INF_DeviceNotDetected", "Device not detected!");
				btnChangeDevice.Visible = false;
				imgDeviceIcn.Visible = (labDebiceModal.Visible = false);
			}
			// Each device gets one page. A page already bound to the device is reused first, then
			// an unbound page is claimed, and only if neither exists is a new MainPage added.
			foreach (GControl control in mainPages.Pages)
			{
				IMainPage mainPage = (control as IMainPage);
				if (mainPage.Device == device)
				{
					mainPages.ActivePage = control;
					// Music and video pages are refreshed on activation so their lists reflect the
					// device now bound.
					if (control is MusicMainPage)
					{
						mainPage.RefreshData(PageType.Music);
					}
					if (control is VideoMainPage)
					{
						mainPage.RefreshData(PageType.Video);
					}
					return;
				}
				if (mainPage.Device == null)
				{
					mainPage.Device = device;
					mainPages.ActivePage = control;
					if (control is MusicMainPage)
					{
						mainPage.RefreshData(PageType.Music);
					}
					if (control is VideoMainPage)
					{
						mainPage.RefreshData(PageType.Video);
					}
					// This cast expects the claimed page's CurrentButton to carry a PageType tag,
					// as set in InitNavigateButtons.
					if ((PageType)mainPage.CurrentButton.Tag == PageType.ToolBox)
					{
						mainPage.RefreshData(PageType.ToolBox);
					}
					return;
				}
			}
			MainPage mainPage2 = new MainPage(device);
			mainPage2.CurrentButton = btnDevice;
			mainPages.Pages.Add(mainPage2);
			mainPages.ActivePage = mainPage2;
			// A phone already online (connected by Phone Transfer's own connect form) gets no connect, so its page is loaded here.
			if (device != null && device.Connection.IsOnline)
				mainPage2.LoadData();
		}

		/// <summary>
		/// The label always describes currentDevice rather than the sender, so an event from any
		/// subscribed connection redraws the current device's status.
		/// </summary>
		private void Connection_EndConnected(object sender, DeviceConnectingEventArgs e)
		{
			if (currentDevice == null)
			{
				return;
			}
			// SafeInvoke puts the label writes on the UI thread, since connection events come from
			// elsewhere.
			SafeInvoke(new MethodInvoker(delegate
			{
				// The device is checked again on the UI thread, because it may have been cleared
				// between the event and the invoke.
				if (currentDevice == null)
				{
					return;
				}
				lbDeviceName.Text = currentDevice.DeviceInfo.DisplayName;
				if (currentDevice.Connection.IsOnline)
				{
					labDebiceModal.Text = ML.GetText("INF_Connected", "Connected");
					return;
				}
				labDebiceModal.Text = ML.GetText("INF_ConnectFailed", "Connect Fail!");
			}));
		}

		/// <summary>
		/// Only the status line changes; the device name is set later, when EndConnected fires.
		/// </summary>
		private void Connection_BeginConnected(object sender, DeviceConnectingEventArgs e)
		{
			SafeInvoke(new MethodInvoker(delegate
			{
				labDebiceModal.Text = ML.GetText("INF_PhoneTransfer_Connecting_Hint", "Connecting...");
			}));
		}

		/// <summary>
		/// Any exception from queuing is logged and not rethrown, so it does not reach
		/// DeviceManager.
		/// </summary>
		private void DeviceManager_DeviceInserted(IMobileDevice device)
		{
			try
			{
				// Device events arrive off the UI thread, so handling is queued onto the form.
				SafeBeginInvoke(new DeviceListChangedEventHandler(SafeDeviceInserted), new object[]
				{
					device
				});
			}
			catch (Exception ex)
			{
				Trace.WriteLine("[MainForm] - DeviceManager_DeviceInserted: Exception");
				Loger.Write(ex);
			}
		}

		/// <summary>
		/// Public, so other code can run the same non-phone filter. A device is rejected only when
		/// its Id is in NonPhoneDeviceID.
		/// </summary>
		public bool CheckIsPhoneDevice(IMobileDevice device)
		{
            try
            {
                // Ids listed in the config as non-phone devices are rejected. Any error while
                // reading the list counts as a phone.
                if(TGConfig.AppConfig.System.NonPhoneDeviceID.Contains(device.Connection.DeviceInfo.Id))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Loger.Write(ex);
            }

			return true;
		}

		/// <summary>
		/// Order matters: the chooser is hidden first and the device is filtered before the count
		/// is read, so a rejected device is never counted. Example: a second phone arrives while
		/// the first is online. The count becomes 2, so the change button and chooser appear, and
		/// CanChangeCurrentDevice keeps the first phone.
		/// </summary>
		private void SafeDeviceInserted(IMobileDevice device)
		{
			Trace.WriteLine(string.Format("...device: {0} insert...", device.DeviceInfo.DisplayName));
			dtDevices.Hide();
			if (!CheckIsPhoneDevice(device))
			{
				// A rejected device is removed from the manager's list so it never appears in the
				// device chooser.
				DeviceManager.Devices.Remove(device);
				return;
			}

			// The change-device button and the chooser are shown only when more than one device is
			// known.
			btnChangeDevice.Visible = (DeviceManager.Devices.Count > 1);
			if (DeviceManager.Devices.Count > 1)
			{
				ShowDeviceChagePanel();
			}
			if (!CanChangeCurrentDevice(device))
			{
				return;
			}
			SwitchToDevice(device);
		}

		/// <summary>
		/// SetCurrentDevice activates the page bound to the device first, so StartConnect runs on
		/// that device's own page. An online device gets no connect call.
		/// </summary>
		private void SwitchToDevice(IMobileDevice device)
		{
			SetCurrentDevice(device);
			if (device != null && !device.Connection.IsOnline)
			{
				IMainPage mainPage = mainPages.ActivePage as IMainPage;
				if (mainPage != null)
				{
					mainPage.StartConnect(device);
				}
			}
		}

		/// <summary>
		/// Queued like insertion, so removal runs on the UI thread in arrival order after any
		/// pending insert.
		/// </summary>
		private void DeviceManager_DeviceRemoved(IMobileDevice device)
		{
			SafeBeginInvoke(new DeviceListChangedEventHandler(SafeDeviceRemoved), new object[]
			{
				device
			});
		}

		/// <summary>
		/// The device leaves the manager's list before SafeDeviceRemoved runs, so the count checks
		/// there no longer include it.
		/// </summary>
		public void NoPhoneDeviceRemove(IMobileDevice device)
		{
			DeviceManager.Devices.Remove(device);
			SafeDeviceRemoved(device);
		}

		private void SafeDeviceRemoved(IMobileDevice device)
		{
			// Removal is ignored while the root dialog is checking or rooting the same device,
			// matched by PSN, because the device can drop off during that work.
			if (RootNoticeForm.Instance != null && !RootNoticeForm.Instance.IsDisposed && RootNoticeForm.Instance.Device.Connection.DeviceInfo.PSN == device.Connection.DeviceInfo.PSN && (RootNoticeForm.Instance.IsChecking || RootNoticeForm.Instance.IsRooting))
			{
				return;
			}
			Trace.WriteLine(string.Format("2. device: {0} removed!", device.DeviceInfo.DisplayName));
			dtDevices.Hide();
			// The page goes before the count checks, so the fallback below never finds the removed
			// device's page.
			ReleaseDevicePage(device);

			btnChangeDevice.Visible = (DeviceManager.Devices.Count > 1);
			// With no devices left, the form falls back to the no-device page and skips choosing
			// another device.
			if (DeviceManager.Devices.Count == 0)
			{
				ShowNoDeviceInfo();
				return;
			}
            try
            {
				Trace.WriteLine("[MainForm] - SafeDeviceRemoved: Change Device");
                if (currentDevice == device && DeviceManager.Devices.Count > 0)
                {
                    // The loop does not stop after the first switch. Once SwitchToDevice has
                    // replaced currentDevice, later devices also differ from it, so the last one
                    // in the list ends up current.
                    for (int i = 0; i < DeviceManager.Devices.Count; i++)
                    {
                        IMobileDevice mobileDevice = DeviceManager.Devices[i];
                        if (currentDevice != mobileDevice)
                        {
                            SwitchToDevice(mobileDevice);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DoDeviceRemoved Exception: " + ex.Message);
            }
        }

		/// <summary>
		/// Only the first page bound to the device is disposed and removed.
		/// </summary>
		private void ReleaseDevicePage(IMobileDevice device)
		{
			foreach (GControl gControl in mainPages.Pages)
			{
				IMainPage mainPage = gControl as IMainPage;
				if (mainPage != null && mainPage.Device == device)
				{
					Trace.WriteLine(string.Format("[MainForm] dispose device {0} main page.", (device != null) ? device.DeviceInfo.DisplayName : "null"));
					// The page is disposed before it is removed. The break stops the loop so the
					// collection is not enumerated after it changes.
					gControl.Dispose();
					mainPages.Pages.Remove(gControl);
					break;
				}
			}
		}

		/// <summary>
		/// SetCurrentDevice(null) activates the page bound to no device, creating one if needed.
		/// The simulated Device click then shows its device section with the Device button checked.
		/// </summary>
		private void ShowNoDeviceInfo()
		{
			SetCurrentDevice(null);
			btnDevice.Checked = true;
			btnDevice.Focus();
			// This passes null event args; btnDevice_Click reads only the sender's tag.
			btnDevice_Click(btnDevice, null);
		}

		/// <summary>
		/// Each tag maps a button to the section it opens and is read back as PageType in
		/// btnDevice_Click.
		/// </summary>
		private void InitNavigateButtons()
		{
			btnDevice.Tag = PageType.Device;
			btnMusic.Tag = PageType.Music;
			btnVideo.Tag = PageType.Video;
			btnPhoto.Tag = PageType.Photo;
			btnInfo.Tag = PageType.Information;
			btnApps.Tag = PageType.App;
			btnFileSystem.Tag = PageType.Explorer;
			btnTools.Tag = PageType.ToolBox;
		}

		/// <summary>
		/// Sleep prevention starts first, then the scan, which can raise insert events, then
		/// licensing and the update check.
		/// </summary>
		private void MainForm_Shown(object sender, EventArgs e)
		{
			SetSystemSleep(true);
			DeviceManager.ScanDevices(false, null, null);
			InitData();
            CheckAutoUpdate();
        }

		private void InitData()
		{
			InitWAF();
		}

		/// <summary>
		/// Only hides the buy and register buttons; it never shows them again.
		/// </summary>
		public void CheckRegisterState()
		{
			if (WSProductReg.Registered)
			{
				btnBuyNow.Visible = false;
				btnRegister.Visible = false;
			}
		}

		private bool CheckDeviceConnect()
		{
			return currentDevice != null && currentDevice.Connection.IsOnline;
		}

		/// <summary>
		/// An offline current device goes back through SwitchToDevice, which refreshes its labels
		/// and, since it is offline, starts a connect on its page.
		/// </summary>
		public void CheckCurrDeviceIsOnline()
		{
			if (currentDevice == null)
			{
				return;
			}
			if (currentDevice.Connection.IsOnline)
			{
				return;
			}
			SwitchToDevice(currentDevice);
		}

		/// <summary>
		/// Shared Click handler for every navigation button, and also replayed by
		/// mainPages_PageChanged and ShowNoDeviceInfo. The sender must carry a PageType tag, and
		/// the active page must be an IMainPage. Example: Music clicked while offline leaves Device
		/// (or Tools, if that was the page's button) checked and returns without ShowPage.
		/// </summary>
		private void btnDevice_Click(object sender, EventArgs e)
		{
			// An offline current device triggers a reconnect before the page switch.
			CheckCurrDeviceIsOnline();
			PageType pageType = (PageType)(sender as GControl).Tag;
			IMainPage mainPage = mainPages.ActivePage as IMainPage;
			if (sender is GButton)
			{
				(sender as GButton).Checked = true;
			}
			switch (pageType)
			{
			// The Device and ToolBox pages open without a connection. Every other page needs an
			// online device, or the check falls back to the Tools or Device button.
			case PageType.Device:
			case PageType.ToolBox:
				break;
			default:
				if (!CheckDeviceConnect())
				{
					((mainPage.CurrentButton == btnTools) ? btnTools : btnDevice).Checked = true;
					return;
				}
				break;
			}
			// The page records the button, so mainPages_PageChanged can restore it when this page
			// becomes active again.
			mainPage.CurrentButton = (sender as GButton);
			mainPage.ShowPage(pageType);
		}

		private void mainPages_PageChanged(object sender, EventArgs e)
		{
			IMainPage mainPage = mainPages.ActivePage as IMainPage;
			// A page change replays that page's own last button, so the navigation bar matches the
			// page shown.
			btnDevice_Click(mainPage.CurrentButton, EventArgs.Empty);
		}

		private void btnChangeDevice_Click(object sender, EventArgs e)
		{
			ShowDeviceChagePanel();
		}

		/// <summary>
		/// The chooser is filled from a copy of DeviceManager.Devices, so later changes to that
		/// list do not alter the items on show.
		/// </summary>
		private void ShowDeviceChagePanel()
		{
			List<IMobileDevice> list = new List<IMobileDevice>();
			foreach (IMobileDevice item in DeviceManager.Devices)
			{
				list.Add(item);
			}
			dtDevices.ClearDevcieItems();
			dtDevices.AddDevices(list);
			dtDevices.ShowModal();
			dtDevices.BringToFront();
			// The handler is removed before being added so that repeated openings never stack
			// duplicate handlers.
			dtDevices.ItemClicked -= dtDevices_ItemClicked;
			dtDevices.ItemClicked += dtDevices_ItemClicked;
			// Height grows with the device count. For example, 3 devices give 3*26 + 21 + 3*2 =
			// 105 before Global.Adjust scaling.
			dtDevices.Height = list.Count * Global.Adjust(26) + Global.Adjust(21) + list.Count * Global.Adjust(2);

			// The chooser closes itself 5 seconds after its last opening: each opening stops the timer of the one before.
			runTimer?.Stop();
			runTimer = new System.Windows.Forms.Timer();
			runTimer.Interval = 5000;
			runTimer.Tick += new System.EventHandler(this.runTimer_Elapsed);
			runTimer.Start();
		}

		/// <summary>
		/// Replaced on each opening of the chooser; read by runTimer_Elapsed.
		/// </summary>
		System.Windows.Forms.Timer runTimer;

		/// <summary>
		/// Hides the chooser only if it is still up, then stops the timer so it fires once.
		/// </summary>
		private void runTimer_Elapsed(object sender, EventArgs e)
		{
			if (dtDevices.Visible)
			{
				dtDevices.Hide();
			}
			runTimer.Stop();
		}

		/// <summary>
		/// The chooser passes the chosen device as sender. A user's pick skips
		/// CanChangeCurrentDevice and switches even while the current device is online.
		/// </summary>
		private void dtDevices_ItemClicked(object sender, EventArgs e)
		{
			IMobileDevice mobileDevice = sender as IMobileDevice;
			if (mobileDevice == null)
			{
				return;
			}
			if (!mobileDevice.Connection.IsOnline && mobileDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
			{
				GACollectHelper.CollectData("AndroidConnect", "AndroidConnect2_Switch", "");
			}
			SwitchToDevice(mobileDevice);
		}

        /// <summary>
        /// The menu opens below the settings button's bottom-left corner, converted to screen
        /// coordinates.
        /// </summary>
        private void BtnMenu_MouseDown(object sender, MouseEventArgs e)
        {
            // A mouse-down that just closed the menu by clicking the button must not reopen it
            // straight away.
            if (mouseClosingMainMenu || e.Button != MouseButtons.Left)
            {
                return;
            }
            if (!mainContextMenu.Visible)
            {
                mainContextMenu.AllowTransparency = true;
                Point point = PointToScreen(new Point(btnSettings.Left, btnSettings.Bottom));
                mainContextMenu.Closed += OnMainContextMenuClosed;
				mainContextMenu.Show(point, ToolStripDropDownDirection.BelowRight);
			}
            else
            {
				mainContextMenu.Close(ToolStripDropDownCloseReason.AppClicked);
			}
        }

        private void OnMainContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // This notes whether the menu closed because the settings button itself was clicked;
            // MouseUp clears the flag.
            mouseClosingMainMenu = e.CloseReason == ToolStripDropDownCloseReason.AppClicked && btnSettings.ClientRectangle.Contains(btnSettings.PointToClient(Control.MousePosition));
		}

        /// <summary>
        /// Sequence for a click on the button while the menu is open: the menu closes with
        /// AppClicked and the pointer over the button, so the flag is set, MouseDown returns, and
        /// MouseUp clears the flag for the next click.
        /// </summary>
        private void BtnMenu_MouseUp(object sender, MouseEventArgs e)
        {
            mouseClosingMainMenu = false;
        }

		/// <summary>
		/// Modal, and disposed by the using block once it closes.
		/// </summary>
		private void tsPreferences_Click(object sender, EventArgs e)
		{
			using (PreferencesForm preferencesForm = new PreferencesForm(PreferencesForm.PreferenceTypes.General))
			{
				preferencesForm.ShowDialog(this);
			}
		}

		/// <summary>
		/// Links come from the bundle key first. The built-in fallback is made from the company
		/// name and CustomizeClient.PID. The FAQ, review, social and support handlers follow the
		/// same pattern, differing only in key and m value.
		/// </summary>
		private void tsHelp_Click(object sender, EventArgs e)
		{
			string text = Global.urlInBundleForKey("TutorialPageURL");
			if (string.IsNullOrEmpty(text))
			{
				text = string.Format("http://cbs.{0}.example/go.php?pid={1}&m=c3", Application.CompanyName, CustomizeClient.PID);
			}
			Global.OpenUrl(text, false);
		}

		private void tsFAQ_Click(object sender, EventArgs e)
		{
			string text = Global.urlInBundleForKey("FrequentlyAskedQuestionsPageURL");
			if (string.IsNullOrEmpty(text))
			{
				text = string.Format("http://cbs.{0}.example/go.php?pid={1}&m=c5", Application.CompanyName, CustomizeClient.PID);
			}
			Global.OpenUrl(text, false);
		}

		private void tsReview_Click(object sender, EventArgs e)
		{
			string text = Global.urlInBundleForKey("WriteReviewPageURL");
			if (string.IsNullOrEmpty(text))
			{
				text = string.Format("http://cbs.{0}.example/go.php?pid={1}&m=wr", Application.CompanyName, CustomizeClient.PID);
			}
			Global.OpenUrl(text, false);
		}

		private void btnFaceBook_Click(object sender, EventArgs e)
		{
			string text = Global.urlInBundleForKey("FllowFacebookPageURL");
			if (string.IsNullOrEmpty(text))
			{
				text = string.Format("http://cbs.{0}.example/go.php?pid={1}&m=c2", Application.CompanyName, CustomizeClient.PID);
			}
			Global.OpenUrl(text, false);
		}

		private void btnTwitter_Click(object sender, EventArgs e)
		{
			string text = Global.urlInBundleForKey("FollowTwitterPageURL");
			if (string.IsNullOrEmpty(text))
			{
				text = string.Format("http://cbs.{0}.example/go.php?pid={1}&m=c1", Application.CompanyName, CustomizeClient.PID);
			}
			Global.OpenUrl(text, false);
		}

		private void tsCheckUpdate_Click(object sender, EventArgs e)
		{
			// The Sparkle framework is loaded on demand; if it is not present in the bundle, the
			// update check is skipped.
			if (!LoadFramework("Sparkle"))
			{
				return;
			}
			try
			{
				SUUpdater sharedUpdater = SUUpdater.SharedUpdater;
				// A manual check also switches on automatic checking for later runs.
				sharedUpdater.AutomaticallyChecksForUpdates = true;
				// The main menu is used as the sender when one exists, and the application
				// otherwise.
				if (NSApplication.SharedApplication.MainMenu != null)
				{
					sharedUpdater.CheckForUpdates(NSApplication.SharedApplication.MainMenu);
				}
				else
				{
					sharedUpdater.CheckForUpdates(NSApplication.SharedApplication);
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}
        }

		private void tsAbout_Click(object sender, EventArgs e)
		{
			using (TunesGo.About.AboutForm aboutForm = new TunesGo.About.AboutForm())
			{
				aboutForm.ShowDialog(this);
			}
		}

		/// <summary>
		/// Nothing is cancelled here, so the menu always opens.
		/// </summary>
		private void mainContextMenu_Opening(object sender, CancelEventArgs e)
		{
		}

		/// <summary>
		/// A logged-in user gets the member form; anyone else gets the login form.
		/// </summary>
		private void btnRegister_Click(object sender, EventArgs e)
		{
			if (WAF.HasLogon)
			{
				WAF.ShowMemberForm(Handle);
				return;
			}
			WAF.ShowLoginForm(Handle);
        }

		/// <summary>
		/// First picks the order URL by device platform, then chooses between the in-app purchase
		/// form and the browser. Example: an Android device whose bundle lacks the key gets the
		/// fallback ending num=14, which is on the in-app list, so the Android purchase form opens.
		/// An iOS device's fallback ends num=13 and opens in the browser.
		/// </summary>
		private void btnBuy_Click(object sender, EventArgs e)
        {
			string FunctionID_Android = RegisterHelper.AndroidPurchaseId;
			string FunctionID_iOS = RegisterHelper.PurchaseId;
			string FunctionID_Both = RegisterHelper.BothPurchaseId;

			SimpleDataCollectHelper.PurchaseInfoCollect("MainFormButton");

            // With no device, a non-empty OrderPage is used as it is, without consulting the
            // bundle.
            string text = CustomizeClient.OrderPage;
            // With no device the default order page is used; Android and iOS devices each get a
            // bundle URL, or a built-in one when the bundle has none.
            if (currentDevice == null)
            {
                if (string.IsNullOrEmpty(text))
                {
					text = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=12", Application.CompanyName, CustomizeClient.PID);
                }
            }
            else if (currentDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
				text = Global.urlInBundleForKey("AndroidOrderPageURL");
				if (string.IsNullOrEmpty(text))
				{
					text = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=14", Application.CompanyName, CustomizeClient.PID);
				}
			}
            else
            {
                text = Global.urlInBundleForKey("AndroidAndIOSOrderPageURL");
                if (string.IsNullOrEmpty(text))
                {
					text = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=13", Application.CompanyName, CustomizeClient.PID);
				}
			}

			bool flag = false;
			// The in-app purchase form is used only when web redirects are off and the URL is
			// empty or ends in one of the listed suffixes. Otherwise the URL opens in the browser.
			if (RegisterHelper.IsClickBuySkipToWebPage == false)
			{
				if (string.IsNullOrEmpty(text) || text.EndsWith("m=db") || text.EndsWith("num=15") || text.EndsWith("num=14"))
				{
					flag = true;
				}
			}

			if (flag)
			{

				// The Simplified Chinese language and the listed PIDs always go to the web page
				// instead.
				if (CustomizeClient.LanguageCode != LanguageCode.zh_cn && CustomizeClient.PID != "1295" && CustomizeClient.PID != "2748" && CustomizeClient.PID != "2749")
				{
					List<string> buyInIOSAndroidType = new List<string>();

					// With no device, each platform that lacks authorisation or a loaded licence
					// is added. If exactly one is missing, the form opens for that one alone.
					if (currentDevice == null)
					{
						var authStatus2_iOS = WAF.CheckAuth(FunctionID_iOS, "");
						var authStatus2_Android = WAF.CheckAuth(FunctionID_Android, "");


						if (authStatus2_iOS != AuthorizationStatus.true_ || WAF.GetLicense(FunctionID_iOS) == null)
						{
							buyInIOSAndroidType.Add(FunctionID_iOS);
						}
						if (authStatus2_Android != AuthorizationStatus.true_ || WAF.GetLicense(FunctionID_Android) == null)
						{
							buyInIOSAndroidType.Add(FunctionID_Android);
						}

						// With no device and neither platform licensed, the user picks iOS,
						// Android or both. Cancelling that choice shows no purchase form.
						if (buyInIOSAndroidType.Count == 2)
						{
							string FunctionIDForBuyInIOSAndroid = FunctionID_Both;

							using (Register.PurchaseTypeSelectForm fm = new Register.PurchaseTypeSelectForm())
							{
								// Shown without an owner; PurchaseId starts as the both-platform
								// id if the dialog leaves it unchanged.
								fm.ShowDialog(null);
								FunctionIDForBuyInIOSAndroid = fm.PurchaseId;
							}

							if (!string.IsNullOrEmpty(FunctionIDForBuyInIOSAndroid))
							{
								RegisterHelper.ShowPurchaseForm(this.Handle, new string[] { FunctionIDForBuyInIOSAndroid });
							}
							return;
						}
					}
					else
					{
						// With a device, only its own platform is offered, with no licence check.
						if (currentDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
						{
							buyInIOSAndroidType.Add(FunctionID_Android);
                        }
						else
						{
							buyInIOSAndroidType.Add(FunctionID_iOS);
						}
					}

					RegisterHelper.ShowPurchaseForm(this.Handle, buyInIOSAndroidType.ToArray());

					return;
				}
			}

			Global.OpenUrl(text, false);
		}

		/// <summary>
		/// The first check sets the buttons before any licence loads; the subscribed events then
		/// re-run it whenever login or licences change.
		/// </summary>
		private void InitWAF()
		{
			CheckWAFAuthorizationStatus();
			WAF.LoadLicenses(null);
			WAF.MemberLicenseChanged += new EventHandler(this.OnWAFLicenseChanged);
			WAF.MemberStatusChanged += new EventHandler(this.OnWAFLoginChanged);
			WAF.LicenseLoaded += new EventHandler(this.OnWAFLicenseLoaded);
			WAF.FeatureShow += new FeatureShowingEventHandler(OnFeatureShow);
		}

		/// <summary>
		/// Static handler for WAF's feature prompt. It picks the order URL by function id, and an
		/// unknown id keeps OrderPage. It always opens the browser, whatever
		/// IsClickBuySkipToWebPage says.
		/// </summary>
		static void OnFeatureShow(object sender, FeatureShowingEventArgs e)
		{
			string funcId = e.FunctionId;
			string text = CustomizeClient.OrderPage;

			string FunctionID_Android = RegisterHelper.AndroidPurchaseId;
			string FunctionID_iOS = RegisterHelper.PurchaseId;
			string FunctionID_Both = RegisterHelper.BothPurchaseId;

			if (funcId == FunctionID_Android)
			{
				text = Global.urlInBundleForKey("AndroidOrderPageURL");
				if (string.IsNullOrEmpty(text))
				{
					text = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=14", Application.CompanyName, CustomizeClient.PID);
				}
			}
			else if (funcId == FunctionID_iOS)
			{
				text = CustomizeClient.OrderPage;
			}
			else if (funcId == FunctionID_Both)
			{
				text = Global.urlInBundleForKey("AndroidAndIOSOrderPageURL");
				if (string.IsNullOrEmpty(text))
				{
					text = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=13", Application.CompanyName, CustomizeClient.PID);
				}
			}

			Global.OpenUrl(text, false);
			Console.WriteLine(e.FunctionId);
		}

		private void OnWAFLoginChanged(object sender, EventArgs e)
		{
			CheckWAFAuthorizationStatus();
		}

		private void OnWAFLicenseChanged(object sender, EventArgs e)
		{
			CheckWAFAuthorizationStatus();
		}

		private void OnWAFLicenseLoaded(object sender, EventArgs e)
		{
			OnWAFLicenseChanged(sender, e);
		}

		/// <summary>
		/// Same URL choice as OnFeatureShow, but nothing happens when the URL is empty.
		/// IsClickBuySkipToWebPage then chooses between the browser and the in-app form for the one
		/// function id.
		/// </summary>
		private void WAF_FeatureShowing(IntPtr hwnd, string functionId)
        {
			string text = CustomizeClient.OrderPage;

			string FunctionID_Android = RegisterHelper.AndroidPurchaseId;
			string FunctionID_iOS = RegisterHelper.PurchaseId;
			string FunctionID_Both = RegisterHelper.BothPurchaseId;

			if (functionId == FunctionID_Android)
			{
				text = Global.urlInBundleForKey("AndroidOrderPageURL");
				if (string.IsNullOrEmpty(text))
				{
					text = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=14", Application.CompanyName, CustomizeClient.PID);
				}
			}
			else if (functionId == FunctionID_iOS)
			{
				text = CustomizeClient.OrderPage;
			}
			else if (functionId == FunctionID_Both)
			{
				text = Global.urlInBundleForKey("AndroidAndIOSOrderPageURL");
				if (string.IsNullOrEmpty(text))
				{
					text = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=13", Application.CompanyName, CustomizeClient.PID);
				}
			}


			if (!string.IsNullOrEmpty(text))
			{
				if (RegisterHelper.IsClickBuySkipToWebPage)
				{
					Global.OpenUrl(text, false);
				}
				else
				{
					// The purchase form is queued onto the UI thread, since this callback may
					// arrive from elsewhere.
					SafeBeginInvoke(new MethodInvoker(() =>
					{
						WAF.ShowPurchaseForm(Handle, functionId, false, false, null);
					}));
				}
			}
		}

		private void WAF_MemberInfoChanged(object sender, EventArgs e)
		{
			CheckWAFAuthorizationStatus();
		}

		private void WAF_MemberStatusChanged(object sender, EventArgs e)
		{
			CheckWAFAuthorizationStatus();
		}

		private void WAF_MemberLicenseChanged(object sender, EventArgs e)
		{
			CheckWAFAuthorizationStatus();
		}

		/// <summary>
		/// Both wrappers end in WAFCheckAuth, which recomputes the state on every call and caches
		/// nothing.
		/// </summary>
		private void CheckWAFAuthorizationStatus()
		{
			SetLoginAndAuthState();
		}

		private void SetLoginAndAuthState()
		{
			WAFCheckAuth(null, null);
		}

		/// <summary>
		/// Neither argument is read, and the result is always true. Examples: no device, iOS
		/// authorised and Android not gives true; an Android device authorised but with no loaded
		/// Android licence gives false.
		/// </summary>
		private bool WAFCheckAuth(ZALRELIN.Device.AsyncTask sender, object userState)
		{
			AuthorizationStatus authStatus;

			var authStatusIos = WAF.CheckAuth(RegisterHelper.PurchaseId, "");
			var authStatusAndroid = WAF.CheckAuth(RegisterHelper.AndroidPurchaseId, "");

            // With no device, a licence on either platform counts. With a device, its own platform
            // must be authorised and must have a loaded licence.
            if (CurrentDevice == null)
            {
				if (AuthorizationStatus.true_ == authStatusIos || AuthorizationStatus.true_ == authStatusAndroid)
				{
					authStatus = AuthorizationStatus.true_;
				}
				else
				{
					authStatus = AuthorizationStatus.false_;
				}
			}
            else
            {
				if (CurrentDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android)
				{
					WAFLicenseInfo license = WAF.GetLicense(RegisterHelper.AndroidPurchaseId);
					if (authStatusAndroid == AuthorizationStatus.true_ && license != null)
					{
						authStatus = AuthorizationStatus.true_;
					}
					else
					{
						authStatus = AuthorizationStatus.false_;
					}
				}
                else
                {
					WAFLicenseInfo license = WAF.GetLicense(RegisterHelper.PurchaseId);
					if (authStatusIos == AuthorizationStatus.true_ && license != null)
					{
						authStatus = AuthorizationStatus.true_;
					}
					else
					{
						authStatus = AuthorizationStatus.false_;
					}

				}
			}

			if (authStatus == AuthorizationStatus.true_)
			{
				// UserAuth in the shared config and the toolbar buttons change together on the UI
				// thread.
				SafeInvoke(new MethodInvoker(() =>
				{
					TGConfig.AppConfig.System.UserAuth = 1;
                    RegisterHelper.WAFCheckRegisterMail();
                    btnBuyNow.Visible = false;
					btnUserLogin.GlyphSkin = "BtnRegister";
					btnRegister.Visible = false;
				}));
			}
			else
			{
				SafeInvoke(new MethodInvoker(() =>
				{
					// UserAuth is 1 when licensed, 0 when logged in but unlicensed, and -1 when
					// logged out.
					TGConfig.AppConfig.System.UserAuth = WAF.HasLogon ? 0 : -1;
					btnBuyNow.Visible = true;

					btnRegister.Visible = true;
					btnUserLogin.GlyphSkin = WAF.HasLogon ? "BtnRegister" : "BtnRegister(2)";
					Trace.WriteLine("CheckAuth:  AuthorizationStatus.none ");
				}));
			}
			return true;
		}

		/// <summary>
		/// Any failure here is only traced, so a broken update setup cannot stop the form from
		/// showing.
		/// </summary>
		private void CheckAutoUpdate()
		{
			try
			{
                bool evaluation = CustomizeClient.EnableUpdate;

                // The menu item and its separator appear only when updating is enabled. An
                // automatic check also needs the AutoCheck setting.
                tsCheckUpdate.Visible = toolStripSeparator2.Visible = evaluation;

                if (TGConfig.AppConfig.Update.AutoCheck && evaluation)
                {
					LiveUpdate.WAFCheckUpdate(this, CheckUpdateMethod.cumAuto);
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.Write(ex.StackTrace);
				Trace.WriteLine(string.Format("TunesGoForm InitData except:{0}", ex.Message));
			}
		}

		private static bool LoadFramework(string frameworkName)
		{
			// Two levels above the base directory is the bundle folder that holds Frameworks, for
			// example App/Contents when the base directory is App/Contents/MonoBundle.
			DirectoryInfo parent = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).ToString());
			// The path is {parent}/Frameworks/{name}.framework/{name}; a non-zero dlopen handle
			// counts as loaded.
			return Dlfcn.dlopen(string.Format("{0}/Frameworks/{1}.framework/{2}", parent, frameworkName, frameworkName), 0) != IntPtr.Zero;
		}

		/// <summary>
		/// components owns mainContextMenu, which was created with it, so the menu is disposed here
		/// with the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private IContainer components;

		private GPanel pnlGuide;
		/// <summary>
		/// Holds one page per device plus the unbound page used when nothing is connected; pages
		/// are found by their Device.
		/// </summary>
		private GPageControl mainPages;
		private GButton btnSettings;
		private GButton btnUserLogin;
		private GPanel pnlDeviceInfo;
		private GImage imgSplite;
		private GButton btnDevice;
		private GButton btnMusic;
		private GButton btnVideo;
		private GButton btnPhoto;
		private GButton btnInfo;
		private GButton btnApps;
		private GButton btnFileSystem;
		private GButton btnTools;
		private GPanel pnlDeviceName;
		private GPanel gPanel1;
		private GImage imgDeviceIcn;
		private GLabel lbDeviceName;
		private GButton btnChangeDevice;
		/// <summary>
		/// The device chooser, filled by ShowDeviceChagePanel and hidden by the timer, on insert
		/// and on removal.
		/// </summary>
		private DeviceTootips dtDevices;
		private ContextMenuStrip mainContextMenu;
		private ToolStripMenuItem tsfeedback;
		private ToolStripMenuItem tsHelp;
		private ToolStripMenuItem tsFAQ;
		private ToolStripMenuItem tsReview;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripMenuItem miFaceBook;
		private ToolStripMenuItem miTwitter;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem tsCheckUpdate;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem tsAbout;
		private GButton btnBuyNow;
		private GLabel labDebiceModal;
		private ToolStripSeparator toolStripSeparator1;
		private GLabel labProductName;
		private GButton btnRegister;
		/// <summary>
		/// A standard menu strip added to Controls, not GControls, and shown by OnLanguageChanged.
		/// </summary>
		private MenuStrip menuStripMain;
		private ToolStripMenuItem mainToolStripMenuItem;
		private ToolStripMenuItem mainAbout;
		private ToolStripSeparator mainStripSeparator0;
		private ToolStripMenuItem mainPurchase;
		private ToolStripMenuItem mainRegister;
		private ToolStripMenuItem mainCheckUpdate;
		private ToolStripSeparator mainStripSeparator1;
		private ToolStripMenuItem mainHide;
		private ToolStripSeparator mainStripSeparator2;
		private ToolStripMenuItem mainQuit;
		private ToolStripMenuItem windowToolStripMenuItem;
		private ToolStripMenuItem windowMinimize;
		private ToolStripSeparator windowStripSeparator1;
		private ToolStripMenuItem windowProgram;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem helpSupportCenter;

		/// <summary>
		/// Builds the skinned controls into GControls first, then the standard menu strip. Several
		/// items share handlers: every navigation button uses btnDevice_Click, btnSettings's Click
		/// opens feedback, and mainPurchase uses btnBuy_Click. The items tagged MacSystemMenu_ have
		/// no Click handler here, only their tags.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.pnlGuide = new GPanel();
			this.pnlDeviceInfo = new GPanel();
			this.imgSplite = new GImage();
			this.pnlDeviceName = new GPanel();
			this.gPanel1 = new GPanel();
			this.imgDeviceIcn = new GImage();
			this.lbDeviceName = new GLabel();
			this.btnChangeDevice = new GButton();
			this.labDebiceModal = new GLabel();
			this.btnDevice = new GButton();
			this.btnMusic = new GButton();
			this.btnVideo = new GButton();
			this.btnPhoto = new GButton();
			this.btnInfo = new GButton();
			this.btnApps = new GButton();
			this.btnFileSystem = new GButton();
			this.btnTools = new GButton();
			this.mainPages = new GPageControl();
			this.btnSettings = new GButton();
			this.btnUserLogin = new GButton();
			this.mainContextMenu = new ContextMenuStrip(this.components);
			this.tsfeedback = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.tsHelp = new ToolStripMenuItem();
			this.tsFAQ = new ToolStripMenuItem();
			this.tsReview = new ToolStripMenuItem();
			this.toolStripSeparator5 = new ToolStripSeparator();
			this.miFaceBook = new ToolStripMenuItem();
			this.miTwitter = new ToolStripMenuItem();
			this.toolStripSeparator3 = new ToolStripSeparator();
			this.tsCheckUpdate = new ToolStripMenuItem();
			this.toolStripSeparator2 = new ToolStripSeparator();
			this.tsAbout = new ToolStripMenuItem();
			this.btnBuyNow = new GButton();
			this.labProductName = new GLabel();
			this.btnRegister = new GButton();
			this.dtDevices = new DeviceTootips();
			this.pnlGuide.SuspendLayout();
			this.pnlDeviceInfo.SuspendLayout();
			((ISupportInitialize)this.imgSplite).BeginInit();
			this.pnlDeviceName.SuspendLayout();
			this.gPanel1.SuspendLayout();
			((ISupportInitialize)this.imgDeviceIcn).BeginInit();
			((ISupportInitialize)this.mainPages).BeginInit();
			this.mainContextMenu.SuspendLayout();
			this.SuspendLayout();
			// pnlGuide
			this.pnlGuide.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.pnlGuide.GControls.Add(this.pnlDeviceInfo);
			this.pnlGuide.GControls.Add(this.btnDevice);
			this.pnlGuide.GControls.Add(this.btnMusic);
			this.pnlGuide.GControls.Add(this.btnVideo);
			this.pnlGuide.GControls.Add(this.btnPhoto);
			this.pnlGuide.GControls.Add(this.btnInfo);
			this.pnlGuide.GControls.Add(this.btnApps);
			this.pnlGuide.GControls.Add(this.btnFileSystem);
			this.pnlGuide.GControls.Add(this.btnTools);
			this.pnlGuide.Location = new Point(0, 25);
			this.pnlGuide.Name = "pnlGuide";
			this.pnlGuide.Size = new Size(1105, 83);
			// pnlDeviceInfo
			this.pnlDeviceInfo.Dock = DockStyle.Left;
			this.pnlDeviceInfo.GControls.Add(this.imgSplite);
			this.pnlDeviceInfo.GControls.Add(this.pnlDeviceName);
			this.pnlDeviceInfo.Location = new Point(0, 0);
			this.pnlDeviceInfo.Name = "pnlDeviceInfo";
			this.pnlDeviceInfo.Size = new Size(215, 83);
			// imgSplite
			this.imgSplite.Location = new Point(200, 3);
			this.imgSplite.Name = "imgSplite";
			this.imgSplite.Size = new Size(1, 69);
			this.imgSplite.SkinName = "imgSplite";
			// pnlDeviceName
			this.pnlDeviceName.GControls.Add(this.gPanel1);
			this.pnlDeviceName.GControls.Add(this.lbDeviceName);
			this.pnlDeviceName.GControls.Add(this.btnChangeDevice);
			this.pnlDeviceName.GControls.Add(this.labDebiceModal);
			this.pnlDeviceName.Location = new Point(16, 10);
			this.pnlDeviceName.Name = "pnlDeviceName";
			this.pnlDeviceName.Size = new Size(171, 39);
			// gPanel1
			this.gPanel1.Dock = DockStyle.Left;
			this.gPanel1.GControls.Add(this.imgDeviceIcn);
			this.gPanel1.Location = new Point(0, 0);
			this.gPanel1.Name = "gPanel1";
			this.gPanel1.Size = new Size(33, 39);
			// imgDeviceIcn
			this.imgDeviceIcn.Location = new Point(6, 2);
			this.imgDeviceIcn.Name = "imgDeviceIcn";
			this.imgDeviceIcn.Size = new Size(20, 35);
			this.imgDeviceIcn.SizeMode = PictureBoxSizeMode.AutoSize;
			this.imgDeviceIcn.SkinName = "imgDeviceIcon";
			this.imgDeviceIcn.Visible = false;
			// lbDeviceName
			this.lbDeviceName.AutoEllipsis = true;
			this.lbDeviceName.Font = new Font("Tahoma", 9F, FontStyle.Bold);
			this.lbDeviceName.ForeColor = Color.White;
			this.lbDeviceName.Location = new Point(33, 0);
			this.lbDeviceName.Name = "lbDeviceName";
			this.lbDeviceName.Size = new Size(115, 23);
			this.lbDeviceName.Text = "Device not detected!";
			this.lbDeviceName.TextAlign = ContentAlignment.MiddleLeft;
			this.lbDeviceName.WordWrap = false;
			// btnChangeDevice
			this.btnChangeDevice.BackgroundSkin = "btnChangeDevice";
			this.btnChangeDevice.Location = new Point(0, 0);
			this.btnChangeDevice.Name = "btnChangeDevice";
			this.btnChangeDevice.Size = new Size(171, 39);
			this.btnChangeDevice.UseSysBackground = false;
			this.btnChangeDevice.Visible = false;
			this.btnChangeDevice.Click += new EventHandler(this.btnChangeDevice_Click);
			// labDebiceModal
			this.labDebiceModal.AutoEllipsis = true;
			this.labDebiceModal.AutoHeight = true;
			this.labDebiceModal.Font = new Font("Tahoma", 8F);
			this.labDebiceModal.ForeColor = Color.White;
			this.labDebiceModal.Location = new Point(33, 23);
			this.labDebiceModal.Name = "labDebiceModal";
			this.labDebiceModal.Padding = new Padding(0, 0, 0, 3);
			this.labDebiceModal.Size = new Size(115, 16);
			this.labDebiceModal.TabIndex = 1;
			this.labDebiceModal.Text = "iPhone 6s";
			this.labDebiceModal.TextAlign = ContentAlignment.MiddleLeft;
			this.labDebiceModal.Visible = false;
			this.labDebiceModal.WordWrap = false;
			// btnDevice
			this.btnDevice.AutoCheck = true;
			this.btnDevice.BackgroundSkin = "BtnMainFrame";
			this.btnDevice.Checked = true;
			this.btnDevice.Dock = DockStyle.Left;
			this.btnDevice.Font = new Font("Tahoma", 9F);
			this.btnDevice.GlyphSkin = "ImgHome";
			this.btnDevice.GroupIndex = 1;
			this.btnDevice.Location = new Point(215, 0);
			this.btnDevice.Name = "btnDevice";
			this.btnDevice.Size = new Size(88, 83);
			this.btnDevice.TabIndex = 8;
			this.btnDevice.TabStop = false;
			this.btnDevice.Text = "My Device";
			this.btnDevice.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnDevice.Click += new EventHandler(this.btnDevice_Click);
			// btnMusic
			this.btnMusic.AutoCheck = true;
			this.btnMusic.BackgroundSkin = "BtnMainFrame";
			this.btnMusic.Dock = DockStyle.Left;
			this.btnMusic.Font = new Font("Tahoma", 9F);
			this.btnMusic.GlyphSkin = "ImgMusic";
			this.btnMusic.GroupIndex = 1;
			this.btnMusic.Location = new Point(303, 0);
			this.btnMusic.Name = "btnMusic";
			this.btnMusic.Size = new Size(88, 83);
			this.btnMusic.TabIndex = 9;
			this.btnMusic.TabStop = false;
			this.btnMusic.Text = "Music";
			this.btnMusic.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnMusic.Click += new EventHandler(this.btnDevice_Click);
			// btnVideo
			this.btnVideo.AutoCheck = true;
			this.btnVideo.BackgroundSkin = "BtnMainFrame";
			this.btnVideo.Dock = DockStyle.Left;
			this.btnVideo.Font = new Font("Tahoma", 9F);
			this.btnVideo.GlyphSkin = "imgVideo";
			this.btnVideo.GroupIndex = 1;
			this.btnVideo.Location = new Point(391, 0);
			this.btnVideo.Name = "btnVideo";
			this.btnVideo.Size = new Size(88, 83);
			this.btnVideo.TabIndex = 10;
			this.btnVideo.TabStop = false;
			this.btnVideo.Text = "Videos";
			this.btnVideo.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnVideo.Click += new EventHandler(this.btnDevice_Click);
			// btnPhoto
			this.btnPhoto.AutoCheck = true;
			this.btnPhoto.BackgroundSkin = "BtnMainFrame";
			this.btnPhoto.Dock = DockStyle.Left;
			this.btnPhoto.Font = new Font("Tahoma", 9F);
			this.btnPhoto.GlyphSkin = "imgPhoto";
			this.btnPhoto.GroupIndex = 1;
			this.btnPhoto.Location = new Point(479, 0);
			this.btnPhoto.Name = "btnPhoto";
			this.btnPhoto.Size = new Size(88, 83);
			this.btnPhoto.TabIndex = 11;
			this.btnPhoto.TabStop = false;
			this.btnPhoto.Text = "Photos";
			this.btnPhoto.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnPhoto.Click += new EventHandler(this.btnDevice_Click);
			// btnInfo
			this.btnInfo.AutoCheck = true;
			this.btnInfo.BackgroundSkin = "BtnMainFrame";
			this.btnInfo.Dock = DockStyle.Left;
			this.btnInfo.Font = new Font("Tahoma", 9F);
			this.btnInfo.GlyphSkin = "imgInformation";
			this.btnInfo.GroupIndex = 1;
			this.btnInfo.Location = new Point(567, 0);
			this.btnInfo.Name = "btnInfo";
			this.btnInfo.Size = new Size(88, 83);
			this.btnInfo.TabIndex = 12;
			this.btnInfo.TabStop = false;
			this.btnInfo.Text = "Information";
			this.btnInfo.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnInfo.Click += new EventHandler(this.btnDevice_Click);
			this.btnInfo.Visible = false;
			// btnApps
			this.btnApps.AutoCheck = true;
			this.btnApps.BackgroundSkin = "BtnMainFrame";
			this.btnApps.Dock = DockStyle.Left;
			this.btnApps.Font = new Font("Tahoma", 9F);
			this.btnApps.GlyphSkin = "imgApp";
			this.btnApps.GroupIndex = 1;
			this.btnApps.Location = new Point(567, 0);
			this.btnApps.Name = "btnApps";
			this.btnApps.Size = new Size(88, 83);
			this.btnApps.TabIndex = 13;
			this.btnApps.TabStop = false;
			this.btnApps.Text = "Apps";
			this.btnApps.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnApps.Click += new EventHandler(this.btnDevice_Click);
			// btnFileSystem
			this.btnFileSystem.AutoCheck = true;
			this.btnFileSystem.BackgroundSkin = "BtnMainFrame";
			this.btnFileSystem.Dock = DockStyle.Left;
			this.btnFileSystem.Font = new Font("Tahoma", 9F);
			this.btnFileSystem.GlyphSkin = "ImgSystem";
			this.btnFileSystem.GroupIndex = 1;
			this.btnFileSystem.Location = new Point(655, 0);
			this.btnFileSystem.Name = "btnFileSystem";
			this.btnFileSystem.Size = new Size(88, 83);
			this.btnFileSystem.TabIndex = 15;
			this.btnFileSystem.TabStop = false;
			this.btnFileSystem.Text = "Explorer";
			this.btnFileSystem.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnFileSystem.Click += new EventHandler(this.btnDevice_Click);
			// btnTools
			this.btnTools.AutoCheck = true;
			this.btnTools.BackgroundSkin = "BtnMainFrame";
			this.btnTools.Dock = DockStyle.Left;
			this.btnTools.Font = new Font("Tahoma", 9F);
			this.btnTools.GlyphSkin = "imgToolbox";
			this.btnTools.GroupIndex = 1;
			this.btnTools.Location = new Point(743, 0);
			this.btnTools.Name = "btnTools";
			this.btnTools.Size = new Size(88, 83);
			this.btnTools.TabIndex = 14;
			this.btnTools.TabStop = false;
			this.btnTools.Text = "ToolBox";
			this.btnTools.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnTools.Click += new EventHandler(this.btnDevice_Click);
			// mainPages
			this.mainPages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.mainPages.BackColor = Color.Transparent;
			this.mainPages.Location = new Point(-1, 108);
			this.mainPages.Margin = new Padding(0);
			this.mainPages.Name = "mainPages";
			this.mainPages.Size = new Size(1106, 605);
			this.mainPages.TabStop = false;
			this.mainPages.PageChanged += new EventHandler(this.mainPages_PageChanged);
			// btnSettings
			this.btnSettings.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnSettings.BackgroundSkin = "";
			this.btnSettings.GlyphSkin = "BtnMenu";
			this.btnSettings.Location = new Point(1084, 6);
			this.btnSettings.Name = "btnSettings";
			this.btnSettings.Size = new Size(22, 18);
			this.btnSettings.TabIndex = 1;
			this.btnSettings.UseSysBackground = false;
			this.btnSettings.Click += new EventHandler(this.tsfeedback_Click);
			// btnUserLogin
			this.btnUserLogin.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnUserLogin.BackgroundSkin = "";
			this.btnUserLogin.GlyphSkin = "BtnRegister(2)";
			this.btnUserLogin.Location = new Point(1056, 6);
			this.btnUserLogin.Name = "btnUserLogin";
			this.btnUserLogin.Size = new Size(22, 18);
			this.btnUserLogin.TabIndex = 2;
			this.btnUserLogin.UseSysBackground = false;
			this.btnUserLogin.Click += new EventHandler(this.btnRegister_Click);
			// mainContextMenu
			this.mainContextMenu.Name = "mainContextMenu";
			this.mainContextMenu.ShowImageMargin = false;
			this.mainContextMenu.Size = new Size(214, 232);
			this.mainContextMenu.Opening += new CancelEventHandler(this.mainContextMenu_Opening);
			// tsfeedback
			this.tsfeedback.Name = "tsfeedback";
			this.tsfeedback.Size = new Size(213, 22);
			this.tsfeedback.Text = "Feedback";
			this.tsfeedback.Click += new EventHandler(this.tsfeedback_Click);
			// toolStripSeparator1
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(210, 6);
			// tsHelp
			this.tsHelp.Name = "tsHelp";
			this.tsHelp.Size = new Size(213, 22);
			this.tsHelp.Text = "Tutorial";
			this.tsHelp.Click += new EventHandler(this.tsHelp_Click);
			// tsFAQ
			this.tsFAQ.Name = "tsFAQ";
			this.tsFAQ.Size = new Size(213, 22);
			this.tsFAQ.Text = "Frequently Asked Questions";
			this.tsFAQ.Click += new EventHandler(this.tsFAQ_Click);
			// tsReview
			this.tsReview.Name = "tsReview";
			this.tsReview.Size = new Size(213, 22);
			this.tsReview.Text = "Write A Product Review";
			this.tsReview.Click += new EventHandler(this.tsReview_Click);
			// toolStripSeparator5
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new Size(210, 6);
			// miFaceBook
			this.miFaceBook.Name = "miFaceBook";
			this.miFaceBook.Size = new Size(213, 22);
			this.miFaceBook.Text = "View Facebook Fan Page";
			this.miFaceBook.Click += new EventHandler(this.btnFaceBook_Click);
			// miTwitter
			this.miTwitter.Name = "miTwitter";
			this.miTwitter.Size = new Size(213, 22);
			this.miTwitter.Text = "Follow Us on Twitter";
			this.miTwitter.Click += new EventHandler(this.btnTwitter_Click);
			// toolStripSeparator3
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new Size(210, 6);
			// tsCheckUpdate
			this.tsCheckUpdate.Name = "tsCheckUpdate";
			this.tsCheckUpdate.Size = new Size(213, 22);
			this.tsCheckUpdate.Text = "Check for New Version";
			this.tsCheckUpdate.Click += new EventHandler(this.tsCheckUpdate_Click);
			// toolStripSeparator2
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new Size(210, 6);
			// tsAbout
			this.tsAbout.Name = "tsAbout";
			this.tsAbout.Size = new Size(213, 22);
			this.tsAbout.Text = "About";
			this.tsAbout.Click += new EventHandler(this.tsAbout_Click);
			// btnBuyNow
			this.btnBuyNow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnBuyNow.BackgroundSkin = "";
			this.btnBuyNow.GlyphSkin = "btnBuyicon";
			this.btnBuyNow.Location = new Point(1029, 6);
			this.btnBuyNow.Name = "btnBuyNow";
			this.btnBuyNow.Size = new Size(22, 18);
			this.btnBuyNow.TabIndex = 5;
			this.btnBuyNow.UseSysBackground = false;
			this.btnBuyNow.Click += new EventHandler(this.btnBuy_Click);
			// labProductName
			this.labProductName.Anchor = AnchorStyles.Top;
			this.labProductName.AutoSize = true;
			this.labProductName.Font = new Font("Tahoma", 9F, FontStyle.Bold);
			this.labProductName.ForeColor = Color.White;
			this.labProductName.Location = new Point(507, 7);
			this.labProductName.Name = "labProductName";
			this.labProductName.Size = new Size(144, 14);
			this.labProductName.Text = "Syromex TunesGo";
			// btnRegister
			this.btnRegister.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnRegister.BackgroundSkin = "";
			this.btnRegister.GlyphSkin = "BtnRegister(1)";
			this.btnRegister.Location = new Point(1002, 6);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.Size = new Size(22, 18);
			this.btnRegister.TabIndex = 6;
			this.btnRegister.UseSysBackground = false;
			this.btnRegister.Click += new EventHandler(this.btnRegister_Click_1);
			// dtDevices
			this.dtDevices.BackgroundSkin = "TBToDeviceTootpis";
			this.dtDevices.Location = new Point(2, 74);
			this.dtDevices.Name = "dtDevices";
			this.dtDevices.OpType = OperateType.DeviceToDevice;
			this.dtDevices.Padding = new Padding(8);
			this.dtDevices.Size = new Size(210, 102);
			this.dtDevices.TabIndex = 4;
			this.dtDevices.TabStop = true;
			this.dtDevices.Visible = false;
			// MainForm
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(1113, 712);
			this.ForeColor = Color.FromArgb(69, 69, 69);
			this.FullSkin = true;
			this.GControls.Add(this.pnlGuide);
			this.GControls.Add(this.mainPages);
			this.GControls.Add(this.btnSettings);
			this.GControls.Add(this.btnUserLogin);
			this.GControls.Add(this.dtDevices);
			this.GControls.Add(this.btnBuyNow);
			this.GControls.Add(this.labProductName);
			this.GControls.Add(this.btnRegister);
			this.MinimumSize = new Size(1129, 732);
			this.Name = "MainForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Syromex TunesGo";
			this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
			this.Shown += new EventHandler(this.MainForm_Shown);
			this.pnlGuide.ResumeLayout(false);
			this.pnlDeviceInfo.ResumeLayout(false);
			((ISupportInitialize)this.imgSplite).EndInit();
			this.pnlDeviceName.ResumeLayout(false);
			this.pnlDeviceName.PerformLayout();
			this.gPanel1.ResumeLayout(false);
			this.gPanel1.PerformLayout();
			((ISupportInitialize)this.imgDeviceIcn).EndInit();
			((ISupportInitialize)this.mainPages).EndInit();
			this.mainContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);

			this.menuStripMain = new MenuStrip();
			this.mainToolStripMenuItem = new ToolStripMenuItem();
			this.mainAbout = new ToolStripMenuItem();
			this.mainStripSeparator0 = new ToolStripSeparator();
			this.mainPurchase = new ToolStripMenuItem();
			this.mainRegister = new ToolStripMenuItem();
			this.mainCheckUpdate = new ToolStripMenuItem();
			this.mainStripSeparator1 = new ToolStripSeparator();
			this.mainHide = new ToolStripMenuItem();
			this.mainStripSeparator2 = new ToolStripSeparator();
			this.mainQuit = new ToolStripMenuItem();
			this.windowToolStripMenuItem = new ToolStripMenuItem();
			this.windowMinimize = new ToolStripMenuItem();
			this.windowStripSeparator1 = new ToolStripSeparator();
			this.windowProgram = new ToolStripMenuItem();
			this.helpToolStripMenuItem = new ToolStripMenuItem();
			this.helpSupportCenter = new ToolStripMenuItem();
			// menuStripMain
			this.menuStripMain.Items.AddRange(new ToolStripItem[] { this.mainToolStripMenuItem, this.windowToolStripMenuItem, this.helpToolStripMenuItem });
			this.menuStripMain.Location = new Point(0, 30);
			this.menuStripMain.Name = "menuStripMain";
			this.menuStripMain.Size = new Size(916, 25);
			this.menuStripMain.TabIndex = 0;
			this.menuStripMain.Text = "menuStripMain";
			// mainToolStripMenuItem
			this.mainToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.mainAbout, this.mainStripSeparator0, this.mainPurchase, this.mainRegister, this.mainCheckUpdate, this.mainStripSeparator1, this.mainHide, this.mainStripSeparator2, this.mainQuit });
			this.mainToolStripMenuItem.Name = "mainToolStripMenuItem";
			this.mainToolStripMenuItem.Size = new Size(108, 21);
			this.mainToolStripMenuItem.Text = "MainMenuItem";
			// mainAbout
			this.mainAbout.Name = "mainAbout";
			this.mainAbout.Size = new Size(263, 22);
			this.mainAbout.Text = "About";
			this.mainAbout.Click += new EventHandler(this.tsAbout_Click);
			// mainStripSeparator0
			this.mainStripSeparator0.Name = "mainStripSeparator0";
			this.mainStripSeparator0.Size = new Size(260, 6);
			// mainPurchase
			this.mainPurchase.Name = "mainPurchase";
			this.mainPurchase.Size = new Size(263, 22);
			this.mainPurchase.Text = "Purchase";
			this.mainPurchase.Click += new EventHandler(this.btnBuy_Click);
			// mainStripSeparator1
			this.mainStripSeparator1.Name = "mainStripSeparator1";
			this.mainStripSeparator1.Size = new Size(260, 6);
			// mainRegister
			this.mainRegister.Name = "mainRegister";
			this.mainRegister.Size = new Size(263, 22);
			this.mainRegister.Text = "Register";
			this.mainRegister.Click += new EventHandler(this.btnRegister_Click);
			// mainCheckUpdate
			this.mainCheckUpdate.Name = "mainCheckUpdate";
			this.mainCheckUpdate.Size = new Size(263, 22);
			this.mainCheckUpdate.Text = "Check for update";
			this.mainCheckUpdate.Click += new EventHandler(this.tsCheckUpdate_Click);
			// mainStripSeparator2
			this.mainStripSeparator2.Name = "mainStripSeparator2";
			this.mainStripSeparator2.Size = new Size(260, 6);
			// mainHide
			this.mainHide.Name = "mainHide";
			this.mainHide.Size = new Size(263, 22);
			this.mainHide.Tag = "MacSystemMenu_Hide";
			this.mainHide.Text = "Hide TunesGo";
			// mainQuit
			this.mainQuit.Name = "mainQuit";
			this.mainQuit.Size = new Size(263, 22);
			this.mainQuit.Tag = "MacSystemMenu_Quit";
			this.mainQuit.Text = "Quit TunesGo";
			// windowToolStripMenuItem
			this.windowToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.windowMinimize, this.windowStripSeparator1, this.windowProgram });
			this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
			this.windowToolStripMenuItem.Size = new Size(67, 21);
			this.windowToolStripMenuItem.Text = "Window";
			// windowMinimize
			this.windowMinimize.Name = "windowMinimize";
			this.windowMinimize.Size = new Size(232, 22);
			this.windowMinimize.Tag = "MacSystemMenu_Minimize";
			this.windowMinimize.Text = "Minimize";
			// windowStripSeparator1
			this.windowStripSeparator1.Name = "windowStripSeparator1";
			this.windowStripSeparator1.Size = new Size(229, 6);
			// windowProgram
			this.windowProgram.Name = "windowProgram";
			this.windowProgram.Size = new Size(232, 22);
			this.windowProgram.Tag = "MacSystemMenu_Zoom";
			this.windowProgram.Text = "Bring All to Front";
			// helpToolStripMenuItem
			this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.helpSupportCenter });
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new Size(47, 21);
			this.helpToolStripMenuItem.Text = "Help";
			// helpSupportCenter
			this.helpSupportCenter.Name = "helpSupportCenter";
			this.helpSupportCenter.Size = new Size(238, 22);
			this.helpSupportCenter.Text = "Support Center";
			this.helpSupportCenter.Click += new EventHandler(this.btnSuportCenter_Click);
			this.Controls.Add(this.menuStripMain);
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Sleep prevention is released on close to balance the call in MainForm_Shown.
			SetSystemSleep(false);
			// Pending connection data is committed before the close event is recorded.
			GACollectHelper.CommitConnectingInfo();
			GACollectHelper.CollectData("StartTG", "Close", "");
		}

		/// <summary>
		/// The window title and the product label get the same localized name, and the register
		/// button copies the login button's tooltip.
		/// </summary>
		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
			labProductName.Text = this.Text = ML.GetText("INF_ProductName", "Syromex TunesGo");
			btnRegister.ToolTip = btnUserLogin.ToolTip;
			menuStripMain.Visible = true;
		}

		/// <summary>
		/// Always shows the login form, even when a user is logged in, unlike btnRegister_Click.
		/// </summary>
		private void btnRegister_Click_1(object sender, EventArgs e)
		{
			WAF.ShowLoginForm(Handle);
		}

		private void tsfeedback_Click(object sender, EventArgs e)
		{
			using (FeedBackForm feedBackForm = new FeedBackForm())
			{
				feedBackForm.ShowDialog(this);
			}
		}

		private void btnSuportCenter_Click(object sender, EventArgs e)
		{
			string text = Global.urlInBundleForKey("SupportPageURL");
			if (string.IsNullOrEmpty(text))
			{
				text = string.Format("http://cbs.{0}.example/go.php?pid={1}&m=ds", Application.CompanyName, CustomizeClient.PID);
			}
			Global.OpenUrl(text, false);
		}

		/// <summary>
		/// Errors are traced and swallowed, so failing to hold or release the assertion never
		/// blocks showing or closing the form.
		/// </summary>
		private void SetSystemSleep(bool prevent)
		{
			try
			{
				Trace.WriteLine("SetSystemSleep start");
				if (prevent)
				{
					// Keeping the system awake needs the System and Display flags. Continus on its
					// own means release.
					SetThreadExecutionState(MainForm.ExecutionFlag.System | MainForm.ExecutionFlag.Display | MainForm.ExecutionFlag.Continus);
				}
				else
				{
					SetThreadExecutionState(MainForm.ExecutionFlag.Continus);
				}
				Trace.WriteLine("SetSystemSleep end");
			}
			catch (Exception ex)
			{
				Trace.WriteLine("SetSystemSleep Error: " + ex.Message);
			}
		}

		/// <summary>
		/// Only the exact value Continus releases; any other combination creates an assertion.
		/// Example: System|Display|Continus creates one, and Continus alone releases it and sets
		/// the id back to 0.
		/// </summary>
		public static uint SetThreadExecutionState(MainForm.ExecutionFlag flags)
		{
			if (flags == MainForm.ExecutionFlag.Continus)
			{
				// An id of 0 means no assertion is held, so release runs only once per creation.
				if (IOKitNativeMethods.AssertionID > 0u)
				{
					IOKitNativeMethods.IOPMAssertionRelease(IOKitNativeMethods.AssertionID);
					IOKitNativeMethods.AssertionID = 0u;
				}
			}
			else
			{
                string noDisplaySleepAssertion = "NoDisplaySleepAssertion";
                // Each string is passed with its .NET length in UTF-16 characters.
                IntPtr int_Name_Pmset = IOKitNativeMethods.CFStringCreateWithCharacters(IntPtr.Zero, noDisplaySleepAssertion, noDisplaySleepAssertion.Length);
                string csActivityType = "Describe Activity Type";
                IntPtr CSActivityType = IOKitNativeMethods.CFStringCreateWithCharacters(IntPtr.Zero, csActivityType, csActivityType.Length);
                IOKitNativeMethods.AssertionID = 0u;
                // The returned id is kept so SetThreadExecutionState can release it when the form
                // closes.
                kern_return_t ioPMAssertionCreateWithName = IOKitNativeMethods.IOPMAssertionCreateWithName(int_Name_Pmset, 255, CSActivityType, out IOKitNativeMethods.AssertionID);
            }
            // The result is always 0; callers cannot detect a failure from it.
            return 0u;
        }

		/// <summary>
		/// Flags enum, so values combine with |. SetThreadExecutionState only tests whether the
		/// whole value equals Continus.
		/// </summary>
		[global::System.Flags]
		public enum ExecutionFlag : uint
		{
			System = 1U,
			Display = 2U,
			Continus = 2147483648U
		}

	}
}
