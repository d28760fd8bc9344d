/*
 * Exposes the backup's application list to the device layer and reports which app operations it
 * supports. It owns one AppItemList, built with this manager as owner so that items can reach the
 * device through Device. Clearing empties the list at once, while saving and transfer to another
 * device throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class AppManager : IAppManager, IMobileResManager, IMediaCapacitability, IAppListTrans
    {
        private QuavilorBackupDevice device;
        private AppItemList appItemList;
        /// <summary>
        /// Listed without a leading dot, unlike the ".apk" test AppItemList uses when scanning
        /// files.
        /// </summary>
        private static readonly string[] supportFileExtensions = { "apk" };

        public AppManager(QuavilorBackupDevice device)
        {
            this.device = device;

            this.appItemList = new AppItemList(this);
        }

        /// <summary>
        /// The list is emptied, marked Synchronized and given a new version before the task object
        /// is created. The clearing is therefore done synchronously.
        /// </summary>
        public IAsyncTask ClearAll(SyncCompletedHandler callback, object userState)
        {
            this.appItemList.ListClear();
            this.appItemList.SyncState = SyncState.Synchronized;
            this.appItemList.IncVersion();

            return new DummyAsyncTask(true, callback, userState);
        }

        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }


        public IAsyncTask TransferAppList(IMobileDevice destDevice, List<IDeviceAppItem> srcAppList, SyncAppListHandle callbackFailedHandle, SyncCompletedHandler complted, object userstate)
        {
            throw new NotSupportedException();
        }


        #region IMobileResManager Members

        public QuavilorBackupDevice Device
        {
            get { return this.device; }
        }

        #endregion

        #region IAppManager Members

        public IAppItemList Applications
        {
            get { return this.appItemList; }
        }

        public bool IsAllowUnMarketInstall
        {
            get { return true; }
        }

        public string[] SupportFileExtensions
        {
            get { return AppManager.supportFileExtensions; }
        }

        #endregion

        #region IMediaCapacitability Members

        public IEncodeParams EncodeParams
        {
            get { return null; }
        }

        /// <summary>
        /// Items can be read and browsed; no other media capability is declared.
        /// </summary>
        public MediaCapacitability Capacitabilities
        {
            get { return MediaCapacitability.IO | MediaCapacitability.Browsable; }
        }

        #endregion


    }
}
