/*
 * Erases selected contacts from the contact databases in the device's backup directory, then
 * updates the backup to match. OnWork runs DeletedContact, then EraserDBDeletedData on the contact
 * database, then the MbdbFileHelper update, each only if the previous step returned true.
 * DeletedContact deletes each contact through ContactDB while tracking a sequence number for items
 * with a store id. After all deletes succeed, it removes the deleted contacts from the owner's
 * in-memory contact groups.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.IOS.Protocols;
using System.Collections;
using ZALRELIN.Device.iTunesBackup;
using ZALRELIN.Device.Base;
using ZALRELIN.Common;
using System.IO;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    class ContactDataSync: AsyncTask
    {
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public ContactDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(object userstate)
        {
            bool bRet = DeletedContact();
            if (bRet)
            {
                bRet = EraserSqliteDBHelper.EraserDBDeletedData(owner.BackupDirectoryInfo.ContactDBFullPath);
                if (bRet)
                {
                    bRet = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName, owner.Version, Path.GetFileName(owner.BackupDirectoryInfo.ContactDBFullPath), owner.BackupDirectoryInfo.ContactDBFullPath);
          
                }
            }

            return bRet;
        }

        #region private method

        private bool DeletedContact()
        {
            bool ret = true;

            string accountPath = owner.BackupDirectoryInfo.ContactAccountDBFullPath;
            string contactDB = owner.BackupDirectoryInfo.ContactDBFullPath;
            string imageDB = owner.BackupDirectoryInfo.ContactImageDBFullPath;
            Version version = owner.Version;

            // Set once BeforeDeliCloudRecord has been called, so that call happens at most once
            // and EndDeliCloudRecord is paired with it.
            bool flag = false;

            try
            {
                using (ContactDB db = new ContactDB(accountPath, contactDB, imageDB, version))
                {
                    double per = this.GetPerProgress();

                    // Starting sequence number; it grows by one for each item with a non-zero
                    // StoreId.
                    int seqnum = db.GetCurrentSeqNum();

                    foreach (IContactiCloud data in checkDeletedList)
                    {
                        OnStepChanged(per);
                        if (IsCancelled)
                        {
                            return false;
                        }

                        if (IRecoveryDataItemHelper.IsRecovered(data))
                        {
                            ret = true;
                            continue;
                        }

                        // Example: seqnum starts at 10 and the items are A (StoreId 5), B (StoreId
                        // 0), C (StoreId 7). A calls BeforeDeliCloudRecord(5, 10) and is deleted
                        // with 11. B is deleted with 11. C is deleted with 12, and
                        // EndDeliCloudRecord receives 12.
                        if (data.StoreId != 0)
                        {
                            if (!flag)
                            {
                              flag = true;

                              db.BeforeDeliCloudRecord(data.StoreId, seqnum);
                            }
                            ++seqnum;
                        }

                        // The first failed delete is logged and ends the loop with ret false,
                        // which also skips the group cleanup below.
                        if (!db.Delete(data, seqnum))
                        {
                            Loger.WriteLine("Contact data sync delete failed: " + data.FullName, LogLevel.Error);
                            ret = false;
                            break;
                        }
                    }

                    // Runs only when every delete succeeded. For each non-recovered contact, its
                    // id string is removed from every group that Groups.Find locates; groups that
                    // are not found are skipped.
                    if (ret) 
                    { 
                        foreach (IContact item in checkDeletedList)
                        {
                            if (IRecoveryDataItemHelper.IsRecovered(item))
                            {
                                ret = true;
                                continue;
                            }

                            foreach (IContactGroupProperty propGroup in item.Groups)
                            {
                                ContactGroup group = owner.ContactManager.Groups.Find(propGroup.Id);
                                if(group != null)
                                {
                                    group.MemberIds.Remove(item.Id.ToString());
                                }
                            }
                        }
                    }

                    // Also runs after a failed delete breaks the loop, but not after a cancel
                    // return or an exception.
                    if (flag) db.EndDeliCloudRecord(seqnum);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown while opening the databases, is logged and
                // turns the result into false.
                Loger.WriteLine("ContactListDeletedTask failed: ", ex);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Equal share per item: 1 divided by the item count, or 1 for a null or empty list.
        /// </summary>
        private double GetPerProgress()
        {
            double per = 1;
            if (checkDeletedList != null && checkDeletedList.Count > 0)
            {
                per = 1 / (double)checkDeletedList.Count;
            }

            return per;
        }

       
        #endregion
    }
}
