/*
 * A base tile control for one content kind on the transfer page. A subclass sets a capability flag
 * and calls LoadStat, LoadSourceStat and LoadDestStat. Those start asynchronous loads on the
 * device managers, or report already-loaded data at once. Completions are marshalled back to the
 * UI thread through SafeBeginInvoke into OnStatLoad and OnDestStatLoad, which subclasses override
 * to count items and sizes. The tile keeps CanTransfer and IsSelected consistent with each other,
 * and it updates the selected count, total size and ready state on TransferPage.Instance when it
 * loads or is clicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Transfer
{
	public class TransferContentsItem : GUserControl
	{
		#region private varialbe

		/// <summary>
		/// The running source load, exposed as SourceLoadTask. It is cancelled from the backup
		/// encryption dialog and disposed once the source completion has been handled.
		/// </summary>
		protected IAsyncTask loadTask;
		
		/// <summary>
		/// The running destination load, exposed as DestLoadTask and disposed after the destination
		/// completion.
		/// </summary>
		protected IAsyncTask curTask;

		protected IMobileDevice sourceDevice;

		protected IMobileDevice destDevice;

		/// <summary>
		/// Set by each subclass constructor; a device must have every bit of it for the tile to
		/// transfer.
		/// </summary>
		protected DeviceCapacitabilities itemCapacitab;

        private IMobileReadSync sourceManager;

		/// <summary>
		/// Bit flags compared with LoadState values; subclasses copy it from the destination
		/// completion's error code.
		/// </summary>
		protected int iOSMediaDBError;

		/// <summary>
		/// Stops the media database message from repeating; it is cleared again unless the dialog
		/// returns OK.
		/// </summary>
		protected bool iOSMediaDBErrorShowed;

		private System.ComponentModel.IContainer components = null;

		private GImage imgIcon;

		private GLabel lblTitle;

		private GImage imgSelectedIcon;

		private GImage imgLoadAnimate;
		#endregion


        public TransferContentsItem()
        {
            InitializeComponent();
        }


		#region public

		public event ProgressChangedEventHandler ProgressChanged;

		public event SyncCompletedHandler TransferTaskCompleted;

		public string title;

		private bool canTransfer = true;

		private bool isSelected = true;

		private bool isSourceLoaded = false;

        public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		private int totalCount = 0;

		/// <summary>
		/// A count of 0 disables the tile only after IsSourceLoaded is true, so subclasses set
		/// IsSourceLoaded before TotalCount. A zero assigned earlier leaves CanTransfer untouched.
		/// </summary>
		public int TotalCount
		{
			set
			{
				if (value == 0 && this.IsSourceLoaded)
				{
					this.CanTransfer = false;
				}
				totalCount = value;
			}
			get
			{
				return totalCount;
			}
		}

		private int transferedFileCount = 0;

		public int TransferedFileCount
		{
			set
			{
				transferedFileCount = value;
			}
			get
			{
				return transferedFileCount;
			}
		}

		/// <summary>
		/// IsSelected is written before canTransfer, so its setter sees the previous CanTransfer
		/// value.
		/// </summary>
		public virtual bool CanTransfer
		{
			set
			{
				this.IsSelected = value;
				canTransfer = value;
				if (!value)
				{
					ImgSelectedIconSkin = "imgCannotTransferIcon";
				}
				else
				{
					ImgSelectedIconSkin = "imgTransferSelectedIcon";
				}
			}
			get
			{
				return this.canTransfer;
			}
		}

		/// <summary>
		/// A tile that cannot transfer reads as unselected whatever was stored, and its setter
		/// stores false.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				if (!this.CanTransfer)
				{
					return false;
				}
				return this.isSelected;
			}
			set
			{

				if (!this.CanTransfer)
				{
					this.isSelected = false;
				}
				else
				{
					this.isSelected = value;
				}
			}
		}

		public String TitleText
		{
			get
			{
				return this.lblTitle.Text;
			}
			set
			{
				this.lblTitle.Text = value;
			}
		}
		
		private long totalFileSize = 0;

		public long TotalFileSize
		{
			set
			{
				totalFileSize = value;
			}
			get { return totalFileSize; }
		}

		private long destFileSize;

		public long DestFileSize
		{
			set
			{
				destFileSize = value;
			}
			get { return destFileSize; }
		}

		public bool ShowLoadingAnimate
		{
			set
			{
				imgLoadAnimate.Visible = value;
			}
			get
			{
				return imgLoadAnimate.Visible;
			}
		}

		public string ImageIconSkin
		{
			get { return imgIcon.SkinName; }
			set { imgIcon.SkinName = value; }
		}

		public string ImgSelectedIconSkin
		{
			get { return imgSelectedIcon.SkinName; }
			set { imgSelectedIcon.SkinName = value; }
		}

		public bool ImgSelectedIconShow
		{
			get { return imgSelectedIcon.Visible; }
			set { imgSelectedIcon.Visible = value; }
		}

		private UpdateState sourceState;

		public UpdateState SourceState
		{
			set
			{
				sourceState = value;
			}
			get
			{
				return sourceState;
			}
        }

		private UpdateState destState;
        public UpdateState DestState
        {
			set
			{
				if (value != destState)
				{
					destState = value;
				}
			}
			get
			{
				return destState;
			}
        }

		private StepStates stepState;

		public StepStates StepState
		{
			set
			{
				if (stepState != value)
				{
					stepState = value;
				}
			}
			get
			{
				return stepState;
			}
		}

		public virtual bool IsSourceLoaded
		{
			set
			{
				isSourceLoaded = value;
			}
			get
			{
				return isSourceLoaded;
			}
		}

		public IAsyncTask SourceLoadTask
		{
			get
			{
				return loadTask;
			}
		}
		public IAsyncTask DestLoadTask
		{
			get
			{
				return curTask;
			}
		}

		/// <summary>
		/// Clicks on a disabled tile do nothing. Otherwise the tick is toggled and TotalCount is
		/// moved in or out of the page's selected count; for example, a page total of 100 with this
		/// tile at 40 drops to 60 on untick. Size and readiness are then recalculated.
		/// </summary>
		private void imgSelectedIcon_Click(object sender, EventArgs e)
		{
			if (!CanTransfer)
			{
				return;
			}

			if (IsSelected)
			{
				this.IsSelected = false;
				ImgSelectedIconSkin = "imgItemNotSelectedIcon";

                TransferPage.Instance.SelectedToltalCount -= TotalCount;
			}
			else
			{
				this.IsSelected = true;
				ImgSelectedIconSkin = "imgTransferSelectedIcon";

                TransferPage.Instance.SelectedToltalCount += TotalCount;
			}

			TransferPage.Instance.CalculateTotalSize();
			TransferPage.Instance.PrepareFinished();
		}

		#endregion



		#region load data
		/// <summary>
		/// isChanged means "cannot transfer". Without forceReload it starts from the current
		/// disabled state, so a disabled tile stays disabled; forceReload starts from false.
		/// CanTransfer is only rewritten when the result differs. Example: the tile is disabled and
		/// both devices have the flag. With forceReload, isChanged is false while !oldCanTran is
		/// true, so the tile is re-enabled; without it, both are true and the tile stays disabled.
		/// </summary>
		public virtual void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
		{
			this.sourceDevice = sourceDevice;
			this.destDevice = destDevice;

			bool isChanged = false;

			bool oldCanTran = CanTransfer;
			if (forceReload)
			{
				isChanged = false;
			}
			else
			{
				isChanged = !CanTransfer;
			}

            //check capacity
            if (sourceDevice != null)
			{
				isChanged |= (sourceDevice.Capacitabilities & itemCapacitab) != itemCapacitab;
			}
			if (destDevice != null)
			{
				isChanged |= (destDevice.Capacitabilities & itemCapacitab) != itemCapacitab;
			}
			if (isChanged != !oldCanTran)
			{
				this.CanTransfer = !isChanged;

				if (isChanged)
				{
					// A newly disabled tile is marked source Loaded, so it is not left in a
					// loading state and is not loaded again through LoadSourceStat.
					ImgSelectedIconShow = Enabled = true;
					ImgSelectedIconSkin = "imgCannotTransferIcon";
					this.ToolTip = ML.GetText("INF_NoSupoortToTransfer", "Not Suport this Item.");
					this.SourceState = UpdateState.Loaded;
				}
				
			}
		}

		private void LoadSourceData(IMobileDevice sourceDevice, IMobileDevice destDevice, DeviceCapacitabilities itemCapacitab)
		{
			this.sourceDevice = sourceDevice;
			this.destDevice = destDevice;
			this.itemCapacitab = itemCapacitab;
		}
		/// <summary>
		/// Returns true once the manager, the source capability and Load support all check out,
		/// even if no new load was started because one is already running. Without forceReload,
		/// data already loaded (or stats not dirtied) is reported as a successful completion on a
		/// pool thread instead of being reloaded. Exceptions are logged and the value already set
		/// is returned.
		/// </summary>
		protected virtual bool LoadSourceStat(IMobileReadSync sourceManager, bool forceReload)
		{
			bool retVal = false;
			try
			{
				if (sourceManager != null && (this.sourceDevice.Capacitabilities & itemCapacitab) == itemCapacitab
						&& (sourceManager.SyncSupports & MobileSyncSupports.Load) == MobileSyncSupports.Load)
				{
					retVal = true;
					this.sourceManager = sourceManager;

					SyncLoadKind forceValue = forceReload ? SyncLoadKind.ForceLoad : SyncLoadKind.AutoLoad;
					IMobileStatistics statItem = sourceManager as IMobileStatistics;

					if (!forceReload)
					{
						if ((statItem == null && sourceManager.SyncState == SyncState.Loaded)
							|| ((statItem != null) && !statItem.StatItem.IsDirtied))
						{
							new SyncCompletedHandler(OnLoadStatInner).BeginInvoke(sourceManager, new SyncCompletedEventArgs(sourceManager,
								  SyncResult.Successful, 0, string.Empty), null, null);
							return retVal;
						}
					}

					if (SourceState != UpdateState.Loading)
					{
						SourceState = UpdateState.Loading;
						if (statItem != null)
						{
							loadTask = statItem.LoadStat(forceValue, new SyncCompletedHandler(OnLoadStatInner), sourceManager);
						}
						else
						{
							loadTask = sourceManager.Load(forceValue, new SyncCompletedHandler(OnLoadStatInner), sourceManager);
						}
						if (loadTask != null)
						{
							loadTask.ProgressChanged += OnLoadProgress;
							loadTask.StepChanged += OnLoadStepChanged;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Loger.WriteLine(ex.ToString());
			}
			return retVal;
		}

		/// <summary>
		/// When the previous step was not cancelled, this starts a forced load and blocks the
		/// calling thread until it finishes; OnLoadStatInner then runs as that load's callback.
		/// Otherwise the completion is passed straight on.
		/// </summary>
		protected void OnForceLoadStatInner(object sender, SyncCompletedEventArgs e)
		{
			if (!e.Cancelled && this.sourceManager != null)
			{
				IAsyncTask asyncTask = this.sourceManager.Load(SyncLoadKind.ForceLoad, new SyncCompletedHandler(OnLoadStatInner), this.sourceManager);
                
				loadTask = asyncTask;
                if (asyncTask != null)
                {
                    asyncTask.WaitDone();
                }
                loadTask = null;
			}
            else
            {
				this.OnLoadStatInner(sender, e);
            }
		}

		protected virtual void OnLoadStatInner(object sender, SyncCompletedEventArgs e)
		{
			// Load callbacks arrive off the UI thread, so the controls are updated through
			// SafeBeginInvoke.
			this.SafeBeginInvoke(new SyncCompletedHandler(OnLoadStat), new object[] { sender, e });
		}

		private void OnLoadStat(object sender, SyncCompletedEventArgs e)
		{
			if (sourceDevice != null)
			{
				// Only a completion whose UserState is the current sourceManager is handled;
				// results for an earlier manager are dropped. loadTask is disposed either way.
				IMobileReadSync manager = (IMobileReadSync)e.UserState;
				if ((manager != null) && (manager == this.sourceManager))
				{
					OnStatLoad(manager);
				}
			}

			if (loadTask != null)
			{
				loadTask.Dispose();
			}

		}

		/// <summary>
		/// Subclasses call this after setting TotalCount, because the count is read here.
		/// </summary>
		protected virtual void OnStatLoad(IMobileReadSync sourceManager)
		{
			SourceState = UpdateState.Loaded;
			if (TransferPage.Instance != null)
			{
				// Keyed by Title, so each tile adds its count to the page total only once, even
				// when stats reload. A later reload with a different count does not update the
				// page total, nor tick again a tile the user unticked.
				if (!AddTotalDic.ContainsKey(Title))
				{
					IsSelected = true;//set all items of transfer page fot default is been checked.
					AddTotalDic.Add(Title, sourceManager);
					TransferPage.Instance.SelectedToltalCount += TotalCount;
					TransferPage.Instance.CalculateTotalSize();
					TransferPage.Instance.PrepareFinished();
				}
			}
        }

		/// <summary>
		/// Only the keys are read; the stored manager is not used.
		/// </summary>
		Dictionary<string, IMobileReadSync> AddTotalDic = new Dictionary<string, IMobileReadSync>();

		public void OnLoadStepChanged(object sender, IAsyncTaskStepEventArgs e)
		{
			// Unlike the other handlers this uses SafeInvoke, and the handler writes Handled,
			// Cancel and UserValue back into the event args for the task to read.
			this.SafeInvoke(new IAsyncTaskStepEventHandler(OnSafeLoadStepChanged), new object[] { sender, e });
		}

		/// <summary>
		/// Only two step names get special handling; any other step is just marked Handled. A
		/// failed password change shows an error. For an encrypted backup, the user sees a dialog
		/// with a how-to link: declining cancels the load and the step, and accepting passes the
		/// typed input back as e.UserValue.
		/// </summary>
		public void OnSafeLoadStepChanged(object sender, IAsyncTaskStepEventArgs e)
		{
			e.Handled = true;
			string name = e.Name;
			if (!(name == "BackupWillEncrypt"))
			{
				if (!(name == "ChangeBackupPassword"))
				{
					return;
				}
				if (e.Status == TaskCompletedStatus.Failed)
				{
					MsgBox.ShowError(ML.GetText("INF_iTunesRemovePasswordError", "The password is error."));
				}
			}
			else
			{
				string cannotEncripty = ML.GetText("INF_Transfer_IOSSMS_BackupEncryptError", "Encypt iPhone backup must be disabled before transfer SMS.");
				string skip = ML.GetText("INF_CancelRetryError", "Skip the process may cause the failure of data transferring.");
				string howToUnlock = Global.urlInBundleForKey("HowToUnlockiTunesBackupPageURL");
				// When the bundle has no how-to link, a built-in address is used instead.
				if (string.IsNullOrEmpty(howToUnlock))
				{
					howToUnlock = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=10", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
				}
				string showHow = ML.GetText("INF_HowToUnlock", "How to unlock?");
				using (PasswordMessageForm dlg = new PasswordMessageForm(cannotEncripty + Environment.NewLine + skip, ML.GetText("INF_Message", "Information"), MessageBoxIcon.Asterisk, showHow, howToUnlock))
				{
					if (dlg.ShowDialog(this) != DialogResult.OK)
					{
						loadTask.Cancel();
						e.Cancel = true;
						return;
					}

					e.UserValue = dlg.Input;
				}
			}
		}


		private void OnLoadProgress(object sender, ProgressChangedEventArgs e)
		{
			this.SafeBeginInvoke(new ProgressChangedEventHandler(OnSafeLoadProgress), new object[] { sender, e });
		}

		private void OnSafeLoadProgress(object sender, ProgressChangedEventArgs e)
		{
            // Title's {0} receives the percentage, so a "Musics {0}" title shows "Musics 45%" at
            // 45.
            lblTitle.Text = string.Format(Title, e.ProgressPercentage.ToString() + "%");
		}

		/// <summary>
		/// When the destination is offline, lacks the capability or has no manager, the tile is
		/// disabled and false is returned. Without forceReload, a destination already Loaded (or
		/// needLoad false) is handled synchronously. Otherwise a load starts unless one is already
		/// running.
		/// </summary>
		protected virtual bool LoadDestStat(IMobileReadSync destManager, bool needLoad, bool forceReload)
		{
			bool retVal = false;
			try
			{
				if (destDevice != null && destDevice.Connection.IsOnline
					&& (destDevice.Capacitabilities & itemCapacitab) == itemCapacitab
					&& destManager != null)
				{
					retVal = true;
					if (!forceReload && (DestState == UpdateState.Loaded || !needLoad))
					{
						OnDestStatLoad(destManager);
					}
					else if (DestState != UpdateState.Loading)
					{
						DestState = UpdateState.Loading;
						curTask = destManager.Load(new SyncCompletedHandler(OnDestStatLoadInner), destManager);
					}
				}
				else
				{
					this.CanTransfer = false;
				}
			}
			catch (Exception ex)
			{
				Loger.WriteLine(ex.ToString());
			}
			return retVal;
		}

		private void OnDestStatLoadInner(object sender, SyncCompletedEventArgs e)
		{
			this.SafeBeginInvoke(new SyncCompletedHandler(OnDestStatLoad), new object[] { sender, e });
		}

		protected virtual void OnDestStatLoad(object sender, SyncCompletedEventArgs e)
		{
			if (destDevice != null)
			{
				// Unlike the source path, any non-null UserState is accepted here; curTask is
				// disposed afterwards.
				IMobileReadSync manager = (IMobileReadSync)e.UserState;
				if (manager != null)
				{
					OnDestStatLoad(manager);
				}
			}

			if (curTask != null)
			{
				curTask.Dispose();
			}
        }

		protected virtual void OnDestStatLoad(IMobileReadSync destManager)
		{
			DestState = UpdateState.Loaded;
			// A destination that cannot receive data (no Download support) disables the tile.
			if ((destManager.SyncSupports & MobileSyncSupports.Download) != MobileSyncSupports.Download)
			{
				this.CanTransfer = false;
			}
			TransferPage.Instance.PrepareFinished();
		}

		/// <summary>
		/// Returns whether an error bit is set even when no message is shown; the message itself is
		/// shown at most once while iOSMediaDBErrorShowed stays true.
		/// </summary>
		protected bool CheckMediaDBDrror(IMobileDevice destDevice, bool showErrorForm = true)
		{
			bool hasError = (iOSMediaDBError != (int)LoadState.NoError);
			if (hasError && !iOSMediaDBErrorShowed)
			{
				iOSMediaDBErrorShowed = true;
				IsDBorCDBError(this.FindForm(), destDevice, iOSMediaDBError, showErrorForm);
			}
			return hasError;
		}

		/// <summary>
		/// DBError is tested before CDBError, so when both bits are set only the first message is
		/// used. dr stays None when showErrorForm is false or no known bit matches, which clears
		/// the guard flag so a later call shows the message again.
		/// </summary>
		private void IsDBorCDBError(IWin32Window owner, IMobileDevice destDevice, int errorCode, bool showErrorForm)
		{
			string msg = string.Empty;
			DialogResult dr = DialogResult.None;
			string deviceName = destDevice.DeviceInfo.DisplayName;
			if ((errorCode & (int)LoadState.DBError) == (int)LoadState.DBError)
			{
				msg = string.Format(
					ML.GetText("INF_DB", "MobileGo cannot read the contents of {0}.\u00A0Go to iTunes and restore the device."), deviceName);
				ToolTip = msg;
				if (showErrorForm)
				{
					dr = MsgBox.ShowInfo(msg);
				}
			}
			else if ((errorCode & (int)LoadState.CDBError) == (int)LoadState.CDBError)
			{
				msg = string.Format(ML.GetText("INF_CDB", "Something goes wrong with {0}. Sync any playlist with iTunes and then continue."), deviceName);
				ToolTip = msg;
				if (showErrorForm)
				{
					dr = MsgBox.ShowInfo(msg);
				}
			}
			if (dr != DialogResult.OK)
			{
				iOSMediaDBErrorShowed = false;
			}
		}
		#endregion


		#region transfer

		/// <summary>
		/// The loading animation sits over the content icon at the same place and size, and the
		/// tick icon stays hidden until a load finishes.
		/// </summary>
		private void InitializeComponent()
		{
			this.imgIcon = new DORLAVIO.Ctrls.GImage();
			this.lblTitle = new DORLAVIO.Ctrls.GLabel();
			this.imgSelectedIcon = new DORLAVIO.Ctrls.GImage();
			this.imgLoadAnimate = new DORLAVIO.Ctrls.GImage();
			((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgSelectedIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgLoadAnimate)).BeginInit();
			this.SuspendLayout();
			// 
			// imgIcon
			// 
			this.imgIcon.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.imgIcon.BackColor = System.Drawing.Color.Transparent;
			this.imgIcon.Location = new System.Drawing.Point(25, 9);
			this.imgIcon.Name = "imgIcon";
			this.imgIcon.Size = new System.Drawing.Size(83, 83);
			this.imgIcon.SkinName = "imgMusicTransfer";
			this.imgIcon.TabIndex = 1;
			// 
			// lblTitle
			// 
			this.lblTitle.Location = new System.Drawing.Point(1, 97);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(128, 20);
			this.lblTitle.Text = "Contacts(99999/99999)";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// imgSelectedIcon
			// 
			this.imgSelectedIcon.Cursor = System.Windows.Forms.Cursors.Hand;
			this.imgSelectedIcon.Location = new System.Drawing.Point(89, 61);
			this.imgSelectedIcon.Name = "imgSelectedIcon";
			this.imgSelectedIcon.Size = new System.Drawing.Size(29, 30);
			this.imgSelectedIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.imgSelectedIcon.SkinName = "imgTransferSelectedIcon";
			this.imgSelectedIcon.Visible = false;
			this.imgSelectedIcon.Click += new System.EventHandler(this.imgSelectedIcon_Click);
			// 
			// imgLoadAnimate
			// 
			this.imgLoadAnimate.Location = new Point(25, 9);
			this.imgLoadAnimate.Name = "imgLoadAnimate";
			this.imgLoadAnimate.Size = new Size(83, 83);
			this.imgLoadAnimate.SkinName = "imgLoadingTransItem";
			// 
			// TransferContentsItem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.lblTitle);
            this.GControls.Add(this.imgSelectedIcon);
            this.GControls.Add(this.imgLoadAnimate);
            this.Name = "TransferContentsItem";
			this.Size = new System.Drawing.Size(130, 120);
			((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgSelectedIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgLoadAnimate)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }


		/// <summary>
		/// The base tile has no transfer and returns false; subclasses override it.
		/// </summary>
		protected virtual bool Transfer()
		{
			return false;
		}

		protected virtual void SafeTransferTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			ProgressChanged(sender, e);
		}

		protected virtual void TransferTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			TransferTaskCompleted(sender, e);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
