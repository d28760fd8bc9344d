/*
 * Caches attachment pages of one AttachmentKind for a WhatsApp manager, keyed by page id. Load
 * picks an iOS or non-iOS loading task from the manager's IsIOS flag, hands it this object and the
 * page id, starts it, and returns it to the caller. Stored pages are read back through GetList or
 * GetAttachmentList. Count and PerPageCount are plain values set from inside the assembly, not
 * computed from the cached pages. Dispose clears every page and drops the dictionary.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.AppData.Data.WhatsApp.iOS;
using ZALRELIN.Device.AppData.Data.WhatsApp.Android;

namespace ZALRELIN.Device.AppData.Data.WhatsApp
{
    public class WhatsAppAttachmentPageList : IDisposable
    {
        /// <summary>
        /// One WhatsAppAttachmentList per loaded page id.
        /// </summary>
        private Dictionary<int, WhatsAppAttachmentList> pageDic;
        private WhatsAppManager manager;
        private int perPageCount;
        private ZALRELIN.Device.SocialApp.AttachmentKind kind;
        public WhatsAppAttachmentPageList(WhatsAppManager owner, ZALRELIN.Device.SocialApp.AttachmentKind kind, int perPageCount)
        {
            this.manager = owner;
            this.pageDic = new Dictionary<int, WhatsAppAttachmentList>();
            this.perPageCount = perPageCount;
            this.kind = kind;
        }
        public void Dispose()
        {
            this.Disposing(true);
        }
        /// <summary>
        /// Clear already empties pageDic before the second Clear here, and pageDic is set to null
        /// only at the end. After this, IsPageLoaded, Add and GetList throw NullReferenceException.
        /// </summary>
        private void Disposing(bool dispose)
        {
            if (this.pageDic != null)
            {
                this.Clear();
                this.pageDic.Clear();
                this.pageDic = null;
            }
        }

        /// <summary>
        /// Each page is disposed before it is cleared. This works because
        /// WhatsAppAttachmentList.Clear checks for its null list.
        /// </summary>
        public void Clear()
        {
            if (this.pageDic != null)
            {
                foreach (var item in this.pageDic)
                {
                    item.Value.Dispose();
                    item.Value.Clear();
                }
                this.pageDic.Clear();
            }
        }
        internal WhatsAppManager Manager { get { return this.manager; } }
        public bool IsPageLoaded(int pageId)
        {
            return this.pageDic.ContainsKey(pageId);
        }

        /// <summary>
        /// The task is started before it is returned, so completed may fire before the caller gets
        /// the task back.
        /// </summary>
        public IAsyncTask Load(int pageId, SyncCompletedHandler completed, object userState)
        {
            if (this.manager.IsIOS)
            {
#pragma warning disable 612
                var task = new LoadiOSAttachmentPageListTask(this, pageId, completed, userState);
                task.Start();
                return task;
#pragma warning restore 612
            }
            else
            {
                var task = new LoadAttachmentPageListTask(this, pageId, completed, userState);
                task.Start();
                return task;
            }
        }

        /// <summary>
        /// A page id that is already present is replaced, not merged. The old list is not disposed.
        /// </summary>
        internal void Add(int pageId, WhatsAppAttachmentList list)
        {
            if (this.pageDic.ContainsKey(pageId))
                this.pageDic[pageId] = list;
            else
                this.pageDic.Add(pageId, list);
        }
        /// <summary>
        /// Returns null for a page that has not been loaded yet.
        /// </summary>
        public WhatsAppAttachmentList GetList(int pageId)
        {
            if (this.pageDic.ContainsKey(pageId))
                return this.pageDic[pageId];
            else
                return null;
        }

        /// <summary>
        /// A live view of the dictionary values, so later Add or Clear calls show through it.
        /// </summary>
        internal Dictionary<int, WhatsAppAttachmentList>.ValueCollection GetAttachmentList()
        {
            return this.pageDic.Values;
        }
        public int Count { get; internal set; }
        public int PerPageCount { get { return this.perPageCount; } internal set { this.perPageCount = value; } }
        public ZALRELIN.Device.SocialApp.AttachmentKind Kind { get { return this.kind; } }
    }
}
