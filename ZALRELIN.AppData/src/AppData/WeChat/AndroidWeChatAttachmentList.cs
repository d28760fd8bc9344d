namespace ZALRELIN.AppData.WeChat
{
    using System;
    using ZALRELIN.AppData.Data;
    using ZALRELIN.Common;
    using ZALRELIN.Device;
    using ZALRELIN.Device.SocialApp;
    using System.IO;

    /// <summary>
    /// Attachment collection for one message item. Every attachment added here is bound to that
    /// message.
    /// </summary>
    class AndroidWeChatAttachmentList : DataItemList<AndroidWeChatAttachment, ISocialAppWeChatAttachment>, ISocialAppWeChatAttachmentList
    {
        private AndroidWeChatMsgItem smsItem;
        private SyncState syncState;
        public AndroidWeChatAttachmentList(AndroidWeChatMsgItem smsItem)
        {
            this.smsItem = smsItem;
        }
        #region IWeChatAttachmentList Members

        /// <summary>
        /// The msgType argument is accepted but not passed on. The attachment type comes from the
        /// message item instead.
        /// </summary>
        ISocialAppWeChatAttachment ISocialAppWeChatAttachmentList.Add(string filePath,string thumbpath, SocialAppWeChatAttachmentType msgType)
        {
            return Add(filePath, thumbpath, msgType);
        }

        public AndroidWeChatAttachment Add(string filePath,string thumbpath, SocialAppWeChatAttachmentType msgType)
        {
            AndroidWeChatAttachment attch = new AndroidWeChatAttachment(this.smsItem, filePath, thumbpath);
       
            this.Add(attch);
            return attch;
        }

        #endregion

        #region IDataItemList Members

        /// <summary>
        /// Loading and saving do nothing and return null tasks. The list is filled only through Add
        /// while messages are being built.
        /// </summary>
        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            return null;
        }
        #endregion
        #region IDataItemList Members

        public IAsyncTask Save(SyncCompletedHandler callback, object userState)
        {
            return this.Save(callback, null, userState);
        }

        public IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            return this.GetSaveTask(completed, itemCallback, userState);
        }
        internal AsyncTask GetSaveTask(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCallback, object userState)
        {
            return null;
        }
        #endregion



        /// <summary>
        /// Matches on the thumbnail file name alone, ignoring case and directory. With duplicate
        /// names, the first attachment in list order wins. The key must be a string, or the cast
        /// throws.
        /// </summary>
        public ISocialAppWeChatAttachment Find(object thumbname)
        {
            foreach (ISocialAppWeChatAttachment file in this)
            {
                if (UnixPath.GetFileName(file.Thumbpath).Equals((string)thumbname, StringComparison.InvariantCultureIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }

        public AndroidWeChatMsgItem SmsItem
        {
            get { return this.smsItem; }
        }

        public SyncState SyncState
        {
            get { return this.syncState; }
            internal set { this.syncState = value; }
        }

        /// <summary>
        /// Each element is cast to AndroidWeChatAttachment. A dispose failure stops the loop and is
        /// only traced, so later items stay undisposed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                foreach (AndroidWeChatAttachment file in this)
                {
                    file.Dispose();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }
    }
}
