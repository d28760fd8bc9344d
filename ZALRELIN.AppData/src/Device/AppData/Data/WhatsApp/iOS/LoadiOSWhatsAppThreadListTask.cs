/*
 * Runs as an AsyncTask that rebuilds an iOS WhatsApp thread list from a backup directory. It
 * resets the account's message count and list, opens the backup through a WhatsAppDAL, loads
 * contacts for the current account, then wraps each thread record in a WhatsAppThread and adds it.
 * It reports progress from 1 up through 96 along the way. If at least one thread was added, it
 * also fills in the starred-message count and the attachment totals for each kind. Cancellation is
 * checked between steps and marks the sync Failed. The DAL is kept in a field while it is open so
 * that Cancel can forward to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.WhatsApp.iOS
{
    internal sealed class LoadiOSWhatsAppThreadListTask : AsyncTask
    {
        private WhatsAppThreadList owner;
        /// <summary>
        /// Set only while the using block's DAL is open, so Cancel can stop a running DAL call.
        /// </summary>
        private WhatsAppDAL whatsAppDAL;
        /// <summary>
        /// Passed unchanged to the WhatsAppDAL constructor.
        /// </summary>
        private bool isWB;
        public LoadiOSWhatsAppThreadListTask(WhatsAppThreadList owner, SyncCompletedHandler completed, object userState, bool isWB)
            : base(completed, userState) 
        {
            this.owner = owner;
            this.isWB = isWB;
        }

        protected override bool OnWork(object workUserState)
        {
            return LoadWhatsapp();
        }

        private bool LoadWhatsapp()
        {
            OnProgress(1);
            // Resets the count and the list before loading, because MsgCount is then built up by
            // adding per-thread counts.
            this.owner.Owner.MsgCount = 0;
            this.owner.Owner.ListClear();
            this.owner.SyncState = SyncState.Running;
            OnProgress(2);
            using (var dal = new WhatsAppDAL(this.owner.Owner.BackupDirWithUDID,this.isWB))
            {
                // A missing backup database fails the sync before any loading happens.
                if (!dal.Exists)
                {
                    this.owner.SyncState = SyncState.Failed;
                    return false;
                }
                this.whatsAppDAL = dal;
                try
                {
                    OnProgress(3);
                    // Contacts are loaded before GetThreads runs.
                    dal.LoadContacts(owner.Owner.CurrentAccount);
                    OnProgress(5);
                    if (IsCancelled)
                    {
                        this.owner.SyncState = SyncState.Failed;
                        return false;
                    }
                    List<BaseWhatsappMsgThreadRecord> threadrecords = dal.GetThreads();
                    int total = threadrecords.Count;
                    int index = 0;
                    foreach (var item in threadrecords)
                    {
                        index++;
                        if (IsCancelled)
                        {
                            this.owner.SyncState = SyncState.Failed;
                            return false;
                        }
                        try
                        {
                            WhatsAppThread thread = new WhatsAppThread(this.owner.Owner, item);
                            // The thread's item count is set from the record's msgcount, so
                            // messages themselves are not loaded here.
                            thread.Items.Count = item.msgcount;
                            this.owner.Owner.MsgCount += item.msgcount;
                            this.owner.Add(thread);
                        }
                        catch (System.Exception ex)
                        {
                            Trace.WriteLine(string.Format("iOS ChatName: {0}, Id: {1} ", item.chatName, item.id));
                            Trace.WriteLine("iOSThread GetMsgCount error: " + ex.Message);
                        }
                        // Maps threads onto progress 5 to 85 with integer math. With 4 threads,
                        // the second gives 5 + 2*80/4 = 45. The loop body never runs when total is
                        // 0, so there is no division by zero.
                        OnProgress(5 + index * 80 / total);
                    }
                    if (!IsCancelled)
                    {
                        // The totals below are queried only when at least one thread was added, so
                        // with none they keep their old values.
                        if (this.owner.Count > 0)
                        {
                            this.owner.Owner.StarredMsgList.Count = dal.GetStarredMsgCount();
                            OnProgress(88);
                            this.owner.Owner.Attachments.Count = dal.GetAttachmentTotalCountByKind(SocialApp.AttachmentKind.All);
                            OnProgress(90);
                            this.owner.Owner.PhotoAttachments.Count = dal.GetAttachmentTotalCountByKind(SocialApp.AttachmentKind.Photo);
                            OnProgress(92);
                            this.owner.Owner.AudioAttachments.Count = dal.GetAttachmentTotalCountByKind(SocialApp.AttachmentKind.Audio);
                            OnProgress(94);
                            this.owner.Owner.VideoAttachments.Count = dal.GetAttachmentTotalCountByKind(SocialApp.AttachmentKind.Video);
                            OnProgress(96);
                            if (IsCancelled)
                            {
                                this.owner.SyncState = SyncState.Failed;
                                return false;
                            }
                            this.owner.Owner.OthersAttachments.Count = dal.GetAttachmentTotalCountByKind(SocialApp.AttachmentKind.Others);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.StackTrace, "LoadiOSWAB");
                }
                this.owner.SyncState = SyncState.Completed;
            }
            this.whatsAppDAL = null;
            return true;
        }
        /// <summary>
        /// Exceptions from the base cancel or from the DAL cancel are swallowed, so Cancel never
        /// throws.
        /// </summary>
        public override void Cancel()
        {
            try
            {
                base.Cancel();
                if (this.whatsAppDAL != null)
                {
                    this.whatsAppDAL.Cancel();
                }
            }
            catch
            {
            }
        }
    }
}
