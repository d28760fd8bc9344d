/*
 * Holds the cookie entries of a wiped device's browser and starts the asynchronous tasks that
 * load, delete or clear them. CookiesManager owns one SafariCookieList, created in its
 * constructor. Each list entry is a CookieInfo whose page URL and title live in its underlying
 * record. Load, Eraser and ClearCookieTask each build a task around this manager, start it and
 * return it at once, so callers wait on the returned IAsyncTask or the completion handler. Dispose
 * only empties the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ZALRELIN.Common;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.DataEraser.PrivateData.Safari
{
    internal class CookiesManager : IBrowserCookieManager, IEraserSync, IDisposable
    {
        private WipeDevice owner;
        private SafariCookieList cookieslist;

        public CookiesManager(WipeDevice owner)
        {
            this.owner = owner;
            this.cookieslist = new SafariCookieList(this);
        }

        public void Dispose()
        {
            // Only the entries are cleared, and tasks started earlier are not cancelled here.
            this.cookieslist.Clear();
        }

        public IAsyncTask Load(SyncCompletedHandler completed, Object userstate)
        {
            // The task is already running when it is returned, so the caller should attach to it
            // right away.
            LoadCookiesTask task = new LoadCookiesTask(this, completed, userstate);
            task.Start();
            return task;
        }

        public IAsyncTask Eraser(ICollection deleteList, SyncCompletedHandler completed, Object userstate)
        {
            DeleteCookiesTask task = new DeleteCookiesTask(this, deleteList, completed, userstate);
            task.Start();
            return task;
        }

        public IAsyncTask ClearCookieTask(SyncCompletedHandler completed, Object userstate)
        {
            ClearCookiesTask task = new ClearCookiesTask(this, completed, userstate);
            task.Start();
            return task;
        }

        #region properties -----------------------------------
        /// <summary>
        /// Both properties return the same list instance, and the public one is typed as the
        /// concrete list.
        /// </summary>
        IBrowserCookieList IBrowserCookieManager.BrowserCookieList { get { return this.cookieslist; } }
        public SafariCookieList BrowserCookieList { get { return this.cookieslist; } }

        public WipeDevice Owner { get { return owner; } }
        #endregion
    }


    internal class SafariCookieList : DataItemList<CookieInfo, IBrowserCookie>, IBrowserCookieList
    {
        private CookiesManager owner;
        public SafariCookieList(CookiesManager owner)
        {
            this.owner = owner;
        }

        IBrowserCookie IBrowserCookieList.Add(string pageUrl, string pageTitle)
        {
            return Add(pageUrl, pageTitle);
        }

        /// <summary>
        /// No duplicate check is made, so adding the same URL twice gives two entries and Find
        /// returns the earlier one.
        /// </summary>
        public CookieInfo Add(string pageUrl, string pageTitle)
        {
            CookieInfo item = new CookieInfo(owner);
            item.PageTitle = pageTitle;
            item.PageUrl = pageUrl;
            this.Add(item);
            return item;
        }

        IBrowserCookie IBrowserCookieList.Find(string pageUrl)
        {
            return Find(pageUrl);
        }

        /// <summary>
        /// Compares with InvariantCultureIgnoreCase in list order and returns the first match, or
        /// null when nothing matches.
        /// </summary>
        public CookieInfo Find(string pageUrl)
        {
            foreach (CookieInfo item in this)
            {
                if (string.Equals(item.PageUrl, pageUrl, StringComparison.InvariantCultureIgnoreCase))
                    return item;
            }
            return null;
        }
    }

    internal class CookieInfo : DataItem<BaseCookiesRecord>, IBrowserCookie
    {
        private CookiesManager owner;

        public CookieInfo(CookiesManager owner)
        {
            this.owner = owner;
        }

        #region properties -------------------------------------
        /// <summary>
        /// Both properties read and write straight through Record, so CookieInfo holds no copy of
        /// the values.
        /// </summary>
        public string PageUrl { get { return Record.pageUrl; } set { Record.pageUrl = value; } }

        public string PageTitle { get { return Record.pageTitle; } set { Record.pageTitle = value; } }
        #endregion
    }

}
