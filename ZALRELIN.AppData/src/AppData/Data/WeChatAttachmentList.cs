/*
 * Holds the attachments of one WeChat message. Add builds an attachment bound to that message from
 * a file path and a thumbnail path and appends it. Load starts a LoadWeChatAttachmentListTask over
 * this list and returns it already running. Find locates an attachment by its thumbnail file name.
 * Dispose disposes each attachment in turn.
 */
using System;

using ZALRELIN.AppData.WeChat;
using ZALRELIN.Device;
using ZALRELIN.Device.SocialApp;
using System.Diagnostics;
using System.IO;

namespace ZALRELIN.AppData.Data
{
    /// <summary>
    /// 微信富媒体附件集
    /// </summary>
    internal class WeChatAttachmentList : DataItemList<WeChatAttachment, ZALRELIN.Device.SocialApp.ISocialAppWeChatAttachment>,
        ZALRELIN.Device.SocialApp.ISocialAppWeChatAttachmentList
    {
        /// <summary>
        /// Message shared by every attachment this list creates.
        /// </summary>
        private WeChatMsgItem smsItem;
        SyncState syncState;
        public WeChatAttachmentList(WeChatMsgItem smsItem)
        {
            this.smsItem = smsItem;
        }

        #region ISocialAppWeChatAttachmentList 成员

        ISocialAppWeChatAttachment ISocialAppWeChatAttachmentList.Add(string filePath, string thumbpath, SocialAppWeChatAttachmentType msgType)
        {
            return Add(filePath, thumbpath, msgType);
        }

        #endregion


        /// <summary>
        /// The new attachment's type comes from the owning message's AttachmentType, through the
        /// WeChatAttachment constructor.
        /// </summary>
        public WeChatAttachment Add(string filePath, string thumbpath, SocialAppWeChatAttachmentType msgType)
        {
            WeChatAttachment wechatattach = new WeChatAttachment(smsItem, filePath,thumbpath);
            this.Add(wechatattach);
            return wechatattach;
        }

        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            // The task is started before it is returned, so callers receive a task that is already
            // running.
            LoadWeChatAttachmentListTask task = new LoadWeChatAttachmentListTask(this, true, callback, userState);
            task.Start();
            return task;
        }
        /// <summary>
        /// Forwards with no per-item callback.
        /// </summary>
        public IAsyncTask Save(SyncCompletedHandler callback, object userState)
        {
            return Save(callback, null, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback,
            object userState)
        {
            return GetSaveTask(completed, itemCallback, userState);
        }

        internal AsyncTask GetSaveTask(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCallback,
            object userState)
        {
            return null;
        }

        /// <summary>
        /// The key is cast to string, so a non-string key throws InvalidCastException. Each item's
        /// Thumbpath is reduced to its file name with Unix-style separators and compared without
        /// regard to case, and the first match wins. For example, Thumbpath "a/b/THUMB1.jpg"
        /// matches "thumb1.jpg".
        /// </summary>
        public ZALRELIN.Device.SocialApp.ISocialAppWeChatAttachment Find(object thumbname)
        {
            foreach (ZALRELIN.Device.SocialApp.ISocialAppWeChatAttachment item in this)
            {
                if (UnixPath.GetFileName(item.Thumbpath).Equals(((string)thumbname), StringComparison.InvariantCultureIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }


        public WeChatMsgItem SmsItem
        {
            get
            {
                return smsItem;
            }
        }

        public SyncState SyncState
        {
            get { return syncState; }
            internal set { syncState = value; }
        }

        #region IDisposable 成员

        /// <summary>
        /// Each attachment swallows its own Dispose errors. Only a failure in enumeration reaches
        /// this catch, where it is written to Trace.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach (WeChatAttachment item in this)
                {
                    item.Dispose();
                }
            }
            catch (Exception exp)
            {
                System.Diagnostics.Trace.WriteLine(exp.Message);
            }
        }

        #endregion
    }
}
