/*
 * Serves the app section of a read-only folder backup: it holds the backup device and one
 * AppItemList that reads the file named by AppsListName. ClearAll only empties the in-memory list,
 * marks it synced and raises its version. Save-preparation and transfer calls throw.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    class AppManager : IAppManager
    {
        public const string AppsListName = "AndroidApp.dat";
        BackupDevice device;
        AppItemList appItemList;

        public AppManager(BackupDevice device)
        {
            this.device = device;
            this.appItemList = new AppItemList (this);
        }

		#region IAppManager Members
		public IAsyncTask ClearAll(SyncCompletedHandler callback, object userState)
		{
			appItemList.ListClear();
			((ReadSyncDataItemList<AppItem, IDeviceAppItem>)appItemList).SyncState = SyncState.Success;
			appItemList.IncVersion();
			return new DummyAsyncTask(true, callback, userState);
		}

		public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
		{
			throw new InvalidOperationException("Old BackupDevice is read Only");
		}

		public IAsyncTask TransferAppList(IMobileDevice destDevice, List<IDeviceAppItem> srcAppList, SyncAppListHandle callbackFailedHandle, SyncCompletedHandler complted, object userstate)
		{
			throw new NotSupportedException();
		}

        /// <summary>
        /// The list holds a wildcard entry next to ipa and apk, written without leading dots.
        /// </summary>
        private static readonly string[]  supportFileExtensions = 
        {
            "*",
            "ipa",
            "apk",
        };
        #endregion

        public BackupDevice Device
        {
            get
            {
                return device;
            }
        }

        #region IAppManager Members

        public IAppItemList Applications
        {
            get
            {
                return appItemList;
            }
        }

        public bool IsAllowUnMarketInstall { get { return true; } }

        #endregion

        #region IAppManager Members

        public string[] SupportFileExtensions { get { return supportFileExtensions; } }

        public IEncodeParams EncodeParams { get {return null;  } }


        #endregion

        #region IMediaCapacitability Members

        public MediaCapacitability Capacitabilities 
        { 
            get 
            {
                // Only export to PC, export to another device and enumeration are offered; no
                // write capability is reported.
                return 
                    MediaCapacitability.ExportToPc 
                    | MediaCapacitability.ExportToDevice 
                    | MediaCapacitability.Enumerate
                    ;
            }
        }

        #endregion
    }
}
