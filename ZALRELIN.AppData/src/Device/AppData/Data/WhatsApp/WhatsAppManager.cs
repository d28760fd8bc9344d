/*
 * Holds the in-memory data read from one WhatsApp backup: the thread list, a flat attachment list,
 * five paged attachment views (all, photo, audio, video, others), starred messages and search
 * results. The constructor builds every collection with this manager as owner, and the thread and
 * message lists read its IsIOS flag to choose iOS or Android load tasks. ListClear empties
 * everything so the same manager can be reloaded, while Dispose and the finalizer release the
 * collections and null them out. AccountInfo is a plain record of account details exposed through
 * CurrentAccount.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.AppData.Data.WhatsApp;
using System.Diagnostics;
using System.Drawing;
using ZALRELIN.Device.AppData.Common;
using ZALRELIN.Common;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.SocialApp;


namespace ZALRELIN.Device.AppData.Data.WhatsApp
{
    /// <summary>
    /// Holds everything loaded from one backup: threads, attachments paged by kind, starred
    /// messages and search results.
    /// </summary>
    public class WhatsAppManager : IWhatsappManager, IMsgResManager, IMobileResManager, IAppMessageBackup
    {
        /// <summary>
        /// Load and GetLoadTask on this list check the owner's IsIOS to pick the iOS or Android
        /// thread task.
        /// </summary>
        private WhatsAppThreadList threadList;
        /// <summary>
        /// Internal rather than private, so code elsewhere in the assembly can add attachments to
        /// it directly.
        /// </summary>
        internal List<WhatsAppAttachment> attachmentList;
        /// <summary>
        /// The combined view for AttachmentKind.All, which GetAttachmentsByKind also returns for
        /// any unmatched kind.
        /// </summary>
        private WhatsAppAttachmentPageList pageList;
        private WhatsAppAttachmentPageList photoPageList;
        private WhatsAppAttachmentPageList audioPageList;
        private WhatsAppAttachmentPageList videoPageList;
        private WhatsAppAttachmentPageList otherPageList;
        /// <summary>
        /// Built with the manager constructor, so its Owner is null and its Load starts the starred
        /// message tasks instead of a per-thread load.
        /// </summary>
        private WhatsAppMsgItemList starredMsgList;
        private List<WhatsAppMsgItem> searchMsgList;
        /// <summary>
        /// The setter can swap in another dictionary; ListClear and Disposing then act on whichever
        /// one is current.
        /// </summary>
        private Dictionary<int, List<WhatsAppMsgItem>> searchMsgDic;
        /// <summary>
        /// Returned by BackupDirWithUDID and replaced by UpdateBackupDirPath.
        /// </summary>
        private string backupDirPath;
        private bool isIOS;

        /// <summary>
        /// A public field that stays false unless the constructor receives scandel as true.
        /// </summary>
        public bool isScanDel = false;

        /// <summary>
        /// Every attachment page list starts with the same page size; SetPerPageCount changes one
        /// kind later.
        /// </summary>
        public WhatsAppManager(string backupDir, bool isIOS,bool isWABusiness,bool scandel=false,int perPageCount=150)
        {
            // The thread list keeps the business flag and hands it only to the iOS thread load
            // task.
            threadList = new WhatsAppThreadList(this,isWABusiness);
            attachmentList = new List<WhatsAppAttachment>();
            // Example: with the default of 150, all five page lists start at 150 items per page.
            pageList = new WhatsAppAttachmentPageList(this, AttachmentKind.All, perPageCount);
            photoPageList = new WhatsAppAttachmentPageList(this, AttachmentKind.Photo, perPageCount);
            audioPageList = new WhatsAppAttachmentPageList(this, AttachmentKind.Audio, perPageCount);
            videoPageList = new WhatsAppAttachmentPageList(this, AttachmentKind.Video, perPageCount);
            otherPageList = new WhatsAppAttachmentPageList(this, AttachmentKind.Others, perPageCount);
            starredMsgList = new WhatsAppMsgItemList(this);
            searchMsgList = new List<WhatsAppMsgItem>();
            searchMsgDic = new Dictionary<int, List<WhatsAppMsgItem>>();
            backupDirPath = backupDir;
            this.isIOS = isIOS;
            // The isIOS and isWABusiness arguments are copied into the IsIOS and IsWABusiness
            // properties.
            this.IsIOS = isIOS;
            this.IsWABusiness = isWABusiness;
            this.isScanDel = scandel;
        }

        /// <summary>
        /// Each list is disposed, emptied and set to null, so any use after disposal throws a null
        /// reference.
        /// </summary>
        private void Disposing(bool dispose)
        {
            // Dispose and the finalizer both take this path because the dispose flag is never
            // read; each null check makes a second pass do nothing.
            if (this.threadList != null)
            {
                threadList.Dispose();
                threadList.Clear();
                threadList = null;
            }
            if (this.pageList != null)
            {
                pageList.Dispose();
                pageList.Clear();
                pageList = null;
            }
            // The attachment, search list and search dictionary fields are plain collections, so
            // they are only cleared, never disposed.
            if (this.attachmentList != null)
            {
                attachmentList.Clear();
                attachmentList = null;
            }
            if (this.photoPageList != null)
            {
                photoPageList.Dispose();
                photoPageList.Clear();
                photoPageList = null;
            }
            if (this.starredMsgList != null)
            {
                starredMsgList.Dispose();
                starredMsgList.Clear();
                starredMsgList = null;
            }
            if (this.searchMsgList != null)
            {
                searchMsgList.Clear();
                searchMsgList = null;
            }
            if (this.searchMsgDic != null)
            {
                searchMsgDic.Clear();
                searchMsgDic = null;
            }

            if (this.otherPageList != null)
            {
                otherPageList.Dispose();
                otherPageList.Clear();
                otherPageList = null;
            }
            if (this.videoPageList != null)
            {
                videoPageList.Dispose();
                videoPageList.Clear();
                videoPageList = null;
            }

            if (this.audioPageList != null)
            {
                audioPageList.Dispose();
                audioPageList.Clear();
                audioPageList = null;
            }
        }

        /// <summary>
        /// Dispose does not suppress finalization, so this finalizer still runs afterwards and
        /// finds every field already null.
        /// </summary>
        ~WhatsAppManager()
        {
            Trace.WriteLine("Release: WhatsAppManager");
            // Runs from the finalizer too, so the child lists may already have been finalized on
            // their own.
            Disposing(false);
        }

        /// <summary>
        /// Settable only from within the assembly; nothing in this class assigns it.
        /// </summary>
        public int MsgCount
        {
            get;
            internal set;
        }

        public AccountInfo CurrentAccount
        {
            get;
            internal set;
        }

        /// <summary>
        /// Both this private property and the explicit IMsgResManager implementation return the
        /// same thread list, so interface callers see it as IMsgThreadList.
        /// </summary>
        private IMsgThreadList Threads
        {
            get { return this.threadList; }
        }
        IMsgThreadList IMsgResManager.Threads
        {
            get { return this.threadList; }
        }

        /// <summary>
        /// After Dispose, this and the other attachment properties return null.
        /// </summary>
        public WhatsAppAttachmentPageList Attachments
        {
            get { return this.pageList; }
        }
        public WhatsAppAttachmentPageList PhotoAttachments
        {
            get { return this.photoPageList; }
        }
        public WhatsAppAttachmentPageList AudioAttachments
        {
            get { return audioPageList; }
        }

        public WhatsAppAttachmentPageList VideoAttachments
        {
            get { return videoPageList; }
        }

        public WhatsAppAttachmentPageList OthersAttachments
        {
            get { return otherPageList; }
        }

        public WhatsAppMsgItemList StarredMsgList
        {
            get { return starredMsgList; }
        }

        /// <summary>
        /// Assigning null here makes ListClear throw when it reaches searchMsgList.Clear.
        /// </summary>
        public List<WhatsAppMsgItem> SearchMsgList
        {
            get { return searchMsgList; }
            set { searchMsgList = value; }
        }

        public Dictionary<int, List<WhatsAppMsgItem>> SearchMsgDic
        {
            get { return searchMsgDic; }
            set { searchMsgDic = value; }
        }

        /// <summary>
        /// An unknown kind changes nothing.
        /// </summary>
        public void SetPerPageCount(AttachmentKind kind, int perPageCount)
        {
            // Example: SetPerPageCount(AttachmentKind.Photo, 50) changes only photoPageList; the
            // All list keeps its constructor value, such as 150.
            switch (kind)
            {
                case AttachmentKind.All:
                    this.pageList.PerPageCount = perPageCount;
                    return;
                case AttachmentKind.Audio:
                    this.audioPageList.PerPageCount = perPageCount;
                    return;
                case AttachmentKind.Others:
                    this.otherPageList.PerPageCount = perPageCount;
                    return;
                case AttachmentKind.Photo:
                    this.photoPageList.PerPageCount = perPageCount;
                    return;
                case AttachmentKind.Video:
                    this.videoPageList.PerPageCount = perPageCount;
                    return;
            }
            return;
        }

        /// <summary>
        /// Any kind not matched, including All, returns the combined list.
        /// </summary>
        public WhatsAppAttachmentPageList GetAttachmentsByKind(AttachmentKind kind)
        {
            // All has no case of its own and reaches the final return through the fall-out path.
            switch (kind)
            {
                case AttachmentKind.Audio:
                    return this.audioPageList;
                case AttachmentKind.Others:
                    return this.otherPageList;
                case AttachmentKind.Photo:
                    return this.photoPageList;
                case AttachmentKind.Video:
                    return this.videoPageList;
            }
            return this.pageList;
        }

        /// <summary>
        /// Empties the contents but keeps the lists, so the manager can be reloaded; it throws once
        /// Dispose has run.
        /// </summary>
        public void ListClear()
        {
            // Every field is dereferenced without a null check, so one replaced by null through a
            // setter makes this throw partway through, leaving earlier lists cleared and later
            // ones untouched.
            this.threadList.Clear();
            this.attachmentList.Clear();
            this.pageList.Clear();
            this.photoPageList.Clear();
            this.audioPageList.Clear();
            this.videoPageList.Clear();
            this.otherPageList.Clear();
            this.starredMsgList.Clear();
            this.searchMsgList.Clear();
            this.searchMsgDic.Clear();
        }
        /// <summary>
        /// backup dir
        /// </summary>
        public string BackupDirWithUDID
        {
            get { return backupDirPath; }
        }
        /// <summary>
        /// update backup dir path
        /// </summary>
        public void UpdateBackupDirPath(string backupDirPath)
        {
            this.backupDirPath = backupDirPath;
        }
        /// <summary>
        /// is ios
        /// </summary>
        public bool IsIOS
        {
            get;
            internal set;
        }
        public bool IsWABusiness
        {
            get;
            internal set;
        }
        /// <summary>
        /// Repeated calls are harmless because each field is checked for null before it is
        /// released.
        /// </summary>
        public void Dispose()
        {
            Disposing(true);
        }

        public IAsyncTask SaveAppFilesTask(IIOSBackupStorage backupinfo, SyncCompletedHandler completed, object userstate)
        {
            throw new NotImplementedException();
        }

        public IAsyncTask RestoreAppFilesTask(IIOSBackupStorage backupinfo, string restoredir, SyncCompletedHandler completed, object userstate)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A plain holder of account details whose setters are internal, so only code in this assembly
    /// can fill it; it is exposed through the manager's CurrentAccount.
    /// </summary>
    public class AccountInfo
    {
        public AccountInfo()
        {

        }
        public string FullUserName
        {
            get;
            internal set;
        }

        public string PhoneNumber
        {
            get;
            internal set;
        }
        /// <summary>
        /// Holds a System.Drawing.Image that neither this class nor the manager disposes.
        /// </summary>
        public Image HeaderImg
        {
            get;
            internal set;
        }
        public string StatusText
        {
            get;
            internal set;
        }

    }

}
