/*
 * Holds a source path and a single history list built with a reference to this manager, exposing
 * that list both as its concrete type and through the browser-history interface, and handing every
 * load request to it.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Google
{
    public class GoogleHistoryManager : IGoogleHistoryManager
    {
        #region Fields
        private readonly GoogleHistoryList histories;//urls
        private string sourcePath;
        #endregion Fields

        #region Constructor && Destructor

        public GoogleHistoryManager(string sourcePath)
        {
            this.sourcePath = sourcePath;
            // The field is readonly, so this one list instance serves every later load, including
            // loads after UpdateSourcePath.
            this.histories = new GoogleHistoryList(this);
        }

        #endregion Constructor && Destructor

        #region Properties

        public GoogleHistoryList Histories { get { return this.histories; } }

        IBrowserHistoryList IBrowserHistoryManager.Histories
        {
            get
            {
                return this.histories;
            }
        }

        public string SourcePath
        {
            get { return this.sourcePath; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Replaces only the stored path; the list object is kept as it is.
        /// </summary>
        public void UpdateSourcePath(string sourcePath)
        {
            this.sourcePath = sourcePath;
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return histories.Load(completed, userState);
        }

        internal AsyncTask GetLoadTask(SyncCompletedHandler completed, object userState)
        {
            // Fixes the options to SmartLoad with Match resource matching, whereas Load leaves
            // those choices to the list.
            return histories.GetLoadTask(SyncLoadKind.SmartLoad, MobileResLoadWay.Match, completed, userState);
        }
        #endregion Methods

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
