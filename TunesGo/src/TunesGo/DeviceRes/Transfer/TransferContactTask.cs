/*
 * Copies contacts from a source device to a destination device, together with the property labels,
 * accounts and groups they depend on, as one asynchronous task. OnWork runs the steps in a fixed
 * order: it prepares the destination, then copies labels and accounts, indexes the source
 * accounts, picks a default account, and finally runs TransferContact. TransferContact first
 * creates the groups, then for each source contact either merges it into a matching destination
 * contact (same name, phone and email) or adds a new one, translating label ids through
 * ConvertLabel. The field curTask lets Cancel reach whichever sub-task is being waited on, and
 * inTransaction decides whether saves are awaited and when batches are committed. Lazily filled
 * dictionaries cache per-account and per-group lookups on the source device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZALRELIN.Common;
using ZALRELIN.Device;
using System.Text.RegularExpressions;

namespace TunesGo.DeviceRes.Transfer
{
    /// <summary>
    /// Runs the whole transfer inside OnWork and checks IsCancelled between steps and between
    /// items. Per-save progress is raised through OnProgress and through the TransferDataFinished
    /// event.
    /// </summary>
    public class TransferContactTask : AsyncTask
    {
        /// <summary>
        /// Holds the task returned by PrepareSave only while OnWork waits on it, so that the step
        /// handler can cancel and dispose it.
        /// </summary>
        private IAsyncTask loadTask;

        /// <summary>
        /// Counts save callbacks whose result is not Failed. The count is shown in the transfer
        /// item's title as "(done/total)".
        /// </summary>
        private int transferedCount;
        /// <summary>
        /// Incremented when processing a single contact throws. The loop then moves on to the next
        /// contact instead of aborting.
        /// </summary>
        private int transferFailedCount;
        /// <summary>
        /// Filled by InitDefaultAccount. While it is null or empty, new contacts keep the source
        /// contact's account, and groups are created with an empty account name.
        /// </summary>
        private string defaultAccountName;
        private string defaultAccountType;
        /// <summary>
        /// Receives the progress text built in OnSaveContact.
        /// </summary>
        private TransferContentsItem transferItem;
        private IMobileDevice sourceDevice = null;
        private IMobileDevice destDevice = null;
        /// <summary>
        /// The sub-task currently being awaited, so Cancel can forward to it. It is reset to null
        /// after each wait so that a finished task is not cancelled later.
        /// </summary>
        private IAsyncTask curTask = null;
        /// <summary>
        /// Selects PurposeOfPrepareSave.Overwrite instead of Add when the destination is prepared.
        /// </summary>
        private bool IsErased = false;
        /// <summary>
        /// True while a destination transaction is open. In that state item saves are not awaited,
        /// and the work is committed in batches and in the finally block of TransferContact.
        /// </summary>
        private bool inTransaction = false; 
        /// <summary>
        /// Captured once in the constructor. The DividedNick and DividedNote flags decide whether
        /// nicknames and notes are merged as separate values or appended into one.
        /// </summary>
        private ContactCapacitabilities destCapacitabibities;
        /// <summary>
        /// Caches answers per account name or group id. Entries are added on first query and never
        /// removed, so they reflect the source device as it was at that moment.
        /// </summary>
        private Dictionary<string, bool> dictAccountContacts = null;
        private Dictionary<int, bool> dictGroupIDContacts = null;
        private Dictionary<string, bool> dictAccountGroups = null;
        /// <summary>
        /// Source accounts keyed by name, built by InitSourceAccounts. When names are duplicated,
        /// the first account wins. It stays null until that call, and GetSourceAccountType depends
        /// on it.
        /// </summary>
        private Dictionary<string, IContactAccount> dictSourceAccounts = null;

        /// <summary>
        /// Reads destDevice.ContactManager right away to capture the capabilities, so destDevice
        /// must be non-null when the task is constructed.
        /// </summary>
        public TransferContactTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferContentsItem transferItem, bool isErased = false)
        {
            this.sourceDevice = sourceDevice;
            this.destDevice = destDevice;
            this.transferItem = transferItem;
            this.destCapacitabibities = destDevice.ContactManager.Capacitabibities;
            this.IsErased = isErased;
        }

        /// <summary>
        /// Sets the cancelled state first, then forwards to the running sub-task. This lets a
        /// WaitDone that is blocking in one of the steps stop early, instead of the task only
        /// noticing at its next IsCancelled check.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (curTask != null)
            {
                curTask.Cancel();
            }
        }

        public delegate void OnLoadStepChanged(object sender, IAsyncTaskStepEventArgs e);
        public event OnLoadStepChanged OnloadStepChanged;
        /// <summary>
        /// Forwards each prepare step to subscribers of OnloadStepChanged. If the step arguments
        /// request cancellation, the prepare task is cancelled and disposed and this task is marked
        /// cancelled, so OnWork returns false once WaitDone returns.
        /// </summary>
        private void OnLoadSMSStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            if(OnloadStepChanged != null)
                OnloadStepChanged(sender, e);
            if (e.Cancel)
            {
                loadTask.Cancel();
                loadTask.Dispose();
                this.IsCancelled = true;
                this.Cancel();
            }
        }

        /// <summary>
        /// The steps run in order: the destination is prepared, then labels, then accounts, then
        /// the source-account lookup, then the default account, then contacts. Contacts rely on the
        /// labels and groups being saved first for label conversion and group ids. Any exception is
        /// logged and the method returns false.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            // A task cancelled before it starts does nothing and reports failure.
            if (this.IsCancelled)
            {
                return false;
            }

            //首先说明通讯录可读可写
            IMobilePrepareSaveSync mps = destDevice.ContactManager as IMobilePrepareSaveSync;
            // Destinations whose contact manager is not IMobilePrepareSaveSync skip the prepare
            // step and go straight to the transfer.
            if (mps != null)
            {
                PurposeOfPrepareSave purpose = PurposeOfPrepareSave.Add;
                if (IsErased)
                {
                    purpose = PurposeOfPrepareSave.Overwrite;
                }
                // A null result means there is nothing to wait for. Otherwise the step handler is
                // attached before WaitDone, so that cancel requests made during preparation are
                // seen.
                loadTask = mps.PrepareSave(purpose, null, null);
                if (loadTask != null)
                {
                    loadTask.StepChanged += new IAsyncTaskStepEventHandler(OnLoadSMSStepChanged);
                    loadTask.WaitDone();
                    loadTask = null;
                }
            }
            bool isOk = true;
            if (this.IsCancelled)
            {
                return false;
            }
            try
            {
                // Labels go first so that ConvertLabel can later find matching destination labels
                // for phone, email and other property types.
                TransferLabels();
                if (this.IsCancelled)
                {
                    return false;
                }
                TransferAccounts();
                if (this.IsCancelled)
                {
                    return false;
                }

                // Must run before TransferContact: GetSourceAccountType reads dictSourceAccounts,
                // which is null until this call.
                InitSourceAccounts();
                // Must also run before TransferContact, because AddNewGroup, GetGroupIDByName and
                // TransferRowToContact all read the default account.
                InitDefaultAccount();
                isOk = TransferContact();
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.Message);
                isOk = false;
            }

            return isOk;
        }

        /// <summary>
        /// Runs CheckSave with the same Overwrite/Add rule as OnWork and waits for it through
        /// curTask, so that Cancel can interrupt it.
        /// </summary>
        private void PrepareSave()
        {
            IMobilePrepareSaveSync mps = destDevice.ContactManager as IMobilePrepareSaveSync;
            if (mps != null)
            {
                PurposeOfPrepareSave purpose;
                if (IsErased)
                {
                    purpose = PurposeOfPrepareSave.Overwrite;
                }
                else
                {
                    purpose = PurposeOfPrepareSave.Add;
                }
                curTask = mps.CheckSave(purpose, null, null);
                if (curTask != null)
                {
                    curTask.WaitDone();
                    curTask = null;
                }
            }
        }
        
        /// <summary>
        /// 将原设备方式名称同步至目的设备
        /// </summary>
        private void TransferLabels()
        {
            //INIT LABELS
            IMobileSync ms = destDevice.ContactManager.Labels as IMobileSync;
            // Labels are copied only when the destination label list supports IMobileSync. Each
            // source label is added with the same id, names, type and kind, and Assign then copies
            // the remaining data.
            if (ms != null)
            {
                foreach (IContactPropertyLabel label in sourceDevice.ContactManager.Labels)
                {
                    //不需要检查IAssignable，因为体系不支持
                    IMobileAssignable maLabel = destDevice.ContactManager.Labels.Add(label.Id, label.LabelName, label.Name, label.LabelType, label.Kind) as IMobileAssignable;
                    if (maLabel != null)
                    {
                        maLabel.Assign(label);
                    }
                    // A cancel inside the loop returns before Save, so labels added so far are not
                    // saved by this method.
                    if (this.IsCancelled)
                    {
                        return;
                    }
                }
                // A single Save pushes all added labels to the device. It is awaited through
                // curTask so Cancel can stop it.
                curTask = ms.Save();
                if (curTask != null)
                {
                    curTask.WaitDone();
                    curTask = null;
                }
            }
        }

        /// <summary>
        /// 将原设备账户名称同步至目的设备
        /// </summary>
        private void TransferAccounts()
        {
            // Same pattern as TransferLabels, but Add() creates an empty account that Assign then
            // fills from the source account. If the result is not IMobileAssignable, the new entry
            // stays unfilled.
            IMobileSync ms = destDevice.ContactManager.Accounts as IMobileSync;
            if (ms != null)
            {
                foreach (IContactAccount account in sourceDevice.ContactManager.Accounts)
                {
                    //不需要检查IAssignable，因为体系不支持
                    IMobileAssignable maAccount = destDevice.ContactManager.Accounts.Add() as IMobileAssignable;
                    if (maAccount != null)
                    {
                        maAccount.Assign(account);
                    }
                    if (this.IsCancelled)
                    {
                        return;
                    }
                }
                curTask = ms.Save();
                if (curTask != null)
                {
                    curTask.WaitDone();
                    curTask = null;
                }
            }
        }

        private void InitSourceAccounts()
        {
            // The dictionary is rebuilt on each call. ContainsKey keeps the first account when two
            // source accounts share a name.
            dictSourceAccounts = new Dictionary<string, IContactAccount>();
            foreach (IContactAccount sAccount in sourceDevice.ContactManager.Accounts)
            {
                if (!dictSourceAccounts.ContainsKey(sAccount.Name))
                {
                    dictSourceAccounts.Add(sAccount.Name, sAccount);
                }
            }
        }

        /// <summary>
        /// 初始化默认账户
        /// </summary>
        private void InitDefaultAccount()
        {
            //如果目的是Android，那么强制默认使用Phone账户，否则可读可写账户中优先取手机账户
            //UCC3还不支持真正分账户
            if (destDevice.Connection.Mode != DeviceConnectionMode.UmsAop)
            {
                // The loop keeps only the first account that allows adding, because the condition
                // requires the name to still be empty. For example, with accounts [A cannot add, B
                // can add, C can add], B becomes the default.
                IContactManager cMgr = destDevice.ContactManager;
                foreach (IContactAccount account in cMgr.Accounts)
                {
                    if (string.IsNullOrEmpty(defaultAccountName) && account.CanAdd)
                    {
                        defaultAccountName = account.Name;
                        defaultAccountType = account.Type;
                    }
                }
                // If no account allows adding, the first account in the list is used. When the
                // connection mode is UmsAop or there are no accounts, the default stays unset.
                if (string.IsNullOrEmpty(defaultAccountName) && (destDevice.ContactManager.Accounts.Count > 0))
                {
                    //设备默认账户不会被交换或则对调
                    IContactAccount account = cMgr.Accounts[0];
                    defaultAccountName = account.Name;
                    defaultAccountType = account.Type;
                } 
            }
        }

        /// <summary>
        /// 传输联系人信息
        /// </summary>
        private bool TransferContact()
        {
            IContactList sourceContactList = sourceDevice.ContactManager.Contacts;
            IContactList targetContactList = destDevice.ContactManager.Contacts;
            IContactGroupList tContactGroupList = destDevice.ContactManager.Groups;

            // The supported sync methods decide three things: whether a transaction is used
            // (Transaction), whether each contact is saved on its own (Item), and whether the list
            // is saved once at the end (List).
            MobileSyncMethods methods = targetContactList.SupportSyncMethods;
            bool useTransaction = (methods & MobileSyncMethods.Transaction) == MobileSyncMethods.Transaction;
            IMobileTransaction mtrans = destDevice.ContactManager as IMobileTransaction;
            // A transaction is used only if the contact list supports it and the contact manager
            // implements IMobileTransaction.
            bool useList = useTransaction && mtrans != null;

            // 50 is the fallback batch size. It only matters when a transaction is open; when one
            // is available, the device's BatchCount replaces it.
            int batchCount = 50;
            int lastUseCount = 0;
            if (useList)
            {
                batchCount = mtrans.BatchCount;
                // BeginTransaction may return false. In that case inTransaction stays false and
                // the contacts are saved as if no transaction were supported.
                inTransaction = mtrans.BeginTransaction();
            }
            try
            {
                // Groups are created before any contact, because ProcessContactGroup looks up
                // destination group ids by name and account.
                TransferContactGroups();
                //如果是在执行时取消的话则，取消操作
                if (this.IsCancelled)
                {
                    return false;
                }
                foreach (IContact sContact in sourceDevice.ContactManager.Contacts)
                {
                    if (this.IsCancelled)
                    {
                        return false;
                    }
                    // If either device goes offline, the loop stops with false. The finally block
                    // still commits any open transaction, because rollback happens only when the
                    // task is cancelled.
                    if (!destDevice.Connection.IsOnline || !sourceDevice.Connection.IsOnline)
                    {
                        return false;
                    }

                    IContact targetContact = null;
                    try
                    {
                        // A match requires equal names plus overlapping phone numbers and emails;
                        // see FindSameContact. Matched contacts are edited in place between
                        // BeginEdit and EndEdit, and unmatched ones are added as new destination
                        // contacts.
                        if (FindSameContact(sContact, targetContactList, out targetContact))
                        {
                            targetContact.BeginEdit();
                            // Group membership is set before the merge, so the contact's group ids
                            // use groups created by TransferContactGroups.
                            ProcessContactGroup(sContact, targetContact);
                            MergeContacts(targetContact, sContact);
                            targetContact.EndEdit();
                        }
                        else
                        {
                            // The new contact is created from the three name parts. The Transfer
                            // helpers that follow then copy the account, other fields and property
                            // lists, converting each label to a destination label.
                            targetContact = targetContactList.Add(sContact.GivenName, sContact.MiddleName, sContact.FamilyName);
                            ProcessContactGroup(sContact, targetContact);
                            TransferRowToContact(sContact, targetContact);
                            TransferRowToPhoneNumbers(sContact.PhoneNumbers, targetContact);
                            TransferRowToAddress(sContact.Addresses, targetContact);
                            TransferRowToOrg(sContact.Organizations, targetContact);
                            TransferRowToIM(sContact.IMAddresses, targetContact);
                            TransferRowToEmails(sContact.Emails, targetContact);
                            TransferRowToWeb(sContact.Websites, targetContact);
                            TransferRowToDate(sContact.Dates, targetContact);
                            TransferRowToNickName(sContact.NickNames, targetContact);
                            TransferRowToNote(sContact.Notes, targetContact);
                            TransferRowToSip(sContact.Sips, targetContact);
                        }

                        // Per-item saving happens only when the list supports Item sync and the
                        // contact actually changed. A merge that added nothing leaves it
                        // Unchanged, so no save is issued.
                        if ((methods & MobileSyncMethods.Item) == MobileSyncMethods.Item &&
                            (targetContact.ItemState != DataItemState.Unchanged))
                        {
                            curTask = targetContact.Save(OnSaveContact, sContact);
                            // Inside a transaction the save task is not awaited, and its work is
                            // completed by Commit. Outside a transaction each save is awaited so
                            // that it finishes before the next contact.
                            if (!inTransaction && curTask != null)
                            {
                                curTask.ProgressChanged += new ProgressChangedEventHandler(OnSaveProgress);
                                curTask.WaitDone();
                                curTask = null;
                            }
                        }

                        // Every processed contact counts toward the batch, whether or not it was
                        // changed and saved.
                        if (inTransaction)
                        {
                            lastUseCount++;
                        }
                        // With batchCount 50, the 50th contact triggers a Commit, the counter
                        // resets to 0, and a new transaction opens for contacts 51 to 100. If the
                        // new BeginTransaction returns false, the remaining contacts are handled
                        // outside a transaction.
                        if (inTransaction && lastUseCount >= batchCount)
                        {
                            curTask = mtrans.Commit(null, null);
                            curTask.WaitDone();
                            curTask = null;
                            lastUseCount = 0;
                            inTransaction = mtrans.BeginTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        //此联系人添加失败
                        transferFailedCount++;
                    }
                }

                //Save联系人
                if (!inTransaction && ((targetContactList.SupportSyncMethods & MobileSyncMethods.List) == MobileSyncMethods.List))
                {
                    curTask = (targetContactList as IMobileListSync).Save();
                    if (curTask != null)
                    {
                        curTask.WaitDone();
                    }
                    curTask = null;
                }

                // True means the loop finished without cancellation or disconnection; individual
                // failures are recorded only in transferFailedCount.
                return true;
            }
            finally
            {
                // Runs on every exit path, including the early returns. A cancelled run rolls back
                // the open batch; any other exit commits it and waits for the commit.
                if (inTransaction)
                {
                    if (this.IsCancelled)
                    {
                        mtrans.Rollback();
                    }
                    else
                    {
                        curTask = mtrans.Commit(null, null);
                        curTask.WaitDone();
                        curTask = null;
                    }
                }
            }
        }

        private void OnSaveProgress(object sender, ProgressChangedEventArgs e)
        {
            int p = e.ProgressPercentage;
        }

        /// <summary>
        /// Callback for each item save. Only non-failed results increase transferedCount, but
        /// progress and TransferDataFinished(1) are raised for every callback, failed ones
        /// included.
        /// </summary>
        private void OnSaveContact(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result != SyncResult.Failed)
            {
                transferedCount++;
                // If the task was cancelled during a save, the task held in curTask is cancelled
                // from inside the callback.
                if (this.IsCancelled && curTask != null)
                {
                    //如果中间操作被取消
                    curTask.Cancel();
                }
            }
            // Title is used as a format string with one placeholder. For example, Title
            // "Contacts{0}" after 3 of 10 gives "Contacts(3/10)".
            transferItem.TitleText = string.Format(transferItem.Title, "(" + transferedCount.ToString() + "/" + transferItem.TotalCount.ToString() + ")");
            // The arguments are progressPercentage 0 and userState 1, so this reports one finished
            // item rather than a percentage.
            ProgressChangedEventArgs progress = new ProgressChangedEventArgs(0, 1);
            OnProgress(progress);
            ReprotTransferCount(1);
        }

        /// <summary>
        /// Merges each property list into the existing destination contact, adding only values that
        /// are missing. Name-level fields are handled last in MergeName.
        /// </summary>
        private void MergeContacts(IContact destContact, IContact srcContact)
        {
            MergePhoneNumber(srcContact, destContact);
            MergeEmail(srcContact, destContact);
            MergeIM(srcContact, destContact);
            MergeDate(srcContact, destContact);
            MergeAddress(srcContact, destContact);
            MergeOrganization(srcContact, destContact);
            MergeWebSite(srcContact, destContact);
            MergeSip(srcContact, destContact);
            MergeNote(srcContact, destContact);
            MergePicture(srcContact, destContact);
            MergeNickName(srcContact, destContact);
            MergeName(srcContact, destContact);
        }

        private void MergeName(IContact srcContact, IContact destContact)
        {
            // Times and Favorited are always overwritten with the source values. The string fields
            // below are copied only when the source value is non-empty, so existing destination
            // values are never blanked.
            destContact.CreateTime = srcContact.CreateTime;
            destContact.ModifiedTime = srcContact.ModifiedTime;
            if (!string.IsNullOrEmpty(srcContact.FamilyPronunciation))
            {
                destContact.FamilyPronunciation = srcContact.FamilyPronunciation;
            }
            destContact.Favorited = srcContact.Favorited;
            if (!string.IsNullOrEmpty(srcContact.GivenPronunciation))
            {
                destContact.GivenPronunciation = srcContact.GivenPronunciation;
            }
            if (!string.IsNullOrEmpty(srcContact.MiddlePronunciation))
            {
                destContact.MiddlePronunciation = srcContact.MiddlePronunciation;
            }
            if (!string.IsNullOrEmpty(srcContact.MiddleName))
            {
                destContact.MiddleName = srcContact.MiddleName;
            }
            if (!string.IsNullOrEmpty(srcContact.RingTone))
            {
                destContact.RingTone = srcContact.RingTone;
            }
            if (!string.IsNullOrEmpty(srcContact.Suffix))
            {
                destContact.Suffix = srcContact.Suffix;
            }
            if (!string.IsNullOrEmpty(srcContact.Prefix))
            {
                destContact.Prefix = srcContact.Prefix;
            }
        }

        /// <summary>
        /// The value comparison is case-insensitive under the current culture. For example, "Bob"
        /// matches an existing "bob".
        /// </summary>
        private bool PropExists(IContactStringPropertyList list, string value)
        {
            foreach (IContactStringProperty prop in list)
            {
                if (string.Equals(prop.Value, value, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first entry of the list is examined: prop is set to it, and the result is
        /// whether its value is non-empty and ends with note. An empty list returns false with prop
        /// null, which callers use to decide between appending and adding.
        /// </summary>
        private bool FindProp(IContactStringPropertyList list, string note, out IContactStringProperty prop)
        {
            prop = null;
            foreach (IContactStringProperty one in list)
            {
                string val = one.Value;
                prop = one;
                return !string.IsNullOrEmpty(val) && val.EndsWith(note);
            }
            return false;
        }

        /// <summary>
        /// Deleted and empty source nicknames are skipped. The DividedNick capability decides
        /// whether the destination stores nicknames as separate values or as one combined value.
        /// </summary>
        private void MergeNickName(IContact srcContact, IContact destContact)
        {
            foreach (IContactStringProperty nick in srcContact.NickNames)
            {
                if (nick.ItemState != DataItemState.Deleted && !string.IsNullOrEmpty(nick.Value))
                {
                    //是否多值
                    if ((destCapacitabibities & ContactCapacitabilities.DividedNick) == ContactCapacitabilities.DividedNick)
                    {
                        // Multi-value destination: a nickname is added unless an equal value
                        // already exists, compared ignoring case.
                        if (!PropExists(destContact.NickNames, nick.Value))
                        {
                            destContact.NickNames.Add(nick.Value);
                        }
                    }
                    else
                    {
                        IContactStringProperty prop;
                        // Single-value destination: the source value is appended to the first
                        // nickname on a new line unless that nickname already ends with it. For
                        // example, "Bob" plus source "Rob" becomes "Bob" NewLine "Rob", and a
                        // repeated transfer leaves it unchanged. An empty list gets a new entry.
                        if (!FindProp(destContact.NickNames, nick.Value, out prop))
                        {
                            if (null != prop)
                            {
                                prop.BeginEdit();
                                prop.Value += Environment.NewLine + nick.Value;
                                prop.EndEdit();
                            }
                            else
                            {
                                destContact.NickNames.Add(nick.Value);
                            }
                        }
                    }
                }
            }
        }

        private void MergePicture(IContact srcContact, IContact destContact)
        {
            // Picture is overwritten whenever the source has one, but PictureData is filled only
            // when the destination has no image bytes, so an existing destination image is kept.
            if (!string.IsNullOrEmpty(srcContact.Picture))
            {
                destContact.Picture = srcContact.Picture;
            }
            if (srcContact.PictureData != null && srcContact.PictureData.Length > 0)
            {
                if (destContact.PictureData == null || destContact.PictureData.Length == 0)
                {
                    destContact.PictureData = srcContact.PictureData;
                }
            }
        }

        /// <summary>
        /// Non-deleted, non-empty source numbers are matched against destination numbers after
        /// removing spaces and hyphens. The first match gets the converted label if its label
        /// differs; a number with no match is added with the converted label and its original
        /// formatting.
        /// </summary>
        private void MergePhoneNumber(IContact srcContact, IContact destContact)
        {
            foreach (IContactNormalProperty sPhone in srcContact.PhoneNumbers)
            {
                if (sPhone.ItemState != DataItemState.Deleted)
                {
                    bool hasThePhoneNumber = false;

                    //仅仅носителя类型的
                    string phoneType = ConvertLabel(this.sourceDevice, sPhone.Name, this.destDevice, PropertyLabelType.PhoneNumber);
                    if (!string.IsNullOrEmpty(sPhone.Value))
                    {
                        // Both sides are normalized with the same pattern. For example, "160-1234
                        // 1234" and "16012341234" both become "16012341234" and are compared with
                        // Global.SameText.
                        string sPhoneValue = Regex.Replace(sPhone.Value, "[ -]", string.Empty);
                        foreach (IContactNormalProperty tPhone in destContact.PhoneNumbers)
                        {
                            //将电话号码进行转化再比较，160-1234-1234应该可以识别成和16012341234一样
                            string tPhoneValue = string.IsNullOrEmpty(tPhone.Value) ? string.Empty : Regex.Replace(tPhone.Value, "[ -]", string.Empty);
                            if (Global.SameText(sPhoneValue, tPhoneValue))
                            {
                                hasThePhoneNumber = true;
                                if (Global.SameText(phoneType, tPhone.Name))
                                {
                                    break;
                                }
                                tPhone.BeginEdit();
                                tPhone.Name = phoneType;
                                tPhone.EndEdit();
                                break;
                            }
                        }
                        if (!hasThePhoneNumber)
                        {
                            destContact.PhoneNumbers.Add(phoneType, sPhone.Value);
                        }
                    }  
                }
            }
        }

        /// <summary>
        /// Same matching as MergePhoneNumber, applied to the SIP list: spaces and hyphens are
        /// removed, a match may be relabeled, and unmatched values are added.
        /// </summary>
        private void MergeSip(IContact srcContact, IContact destContact)
        {
            foreach (IContactNormalProperty sPhone in srcContact.Sips)
            {
                if (sPhone.ItemState != DataItemState.Deleted)
                {
                    bool hasThePhoneNumber = false;

                    //仅仅носителя类型的
                    string phoneType = ConvertLabel(this.sourceDevice, sPhone.Name, this.destDevice, PropertyLabelType.PhoneNumber);
                    if (!string.IsNullOrEmpty(sPhone.Value))
                    {
                        string sPhoneValue = Regex.Replace(sPhone.Value, "[ -]", string.Empty);
                        foreach (IContactNormalProperty tPhone in destContact.Sips)
                        {
                            //将电话号码进行转化再比较，160-1234-1234应该可以识别成和16012341234一样
                            string tPhoneValue = string.IsNullOrEmpty(tPhone.Value) ? string.Empty : Regex.Replace(tPhone.Value, "[ -]", string.Empty);
                            if (Global.SameText(sPhoneValue, tPhoneValue))
                            {
                                hasThePhoneNumber = true;
                                if (Global.SameText(phoneType, tPhone.Name))
                                {
                                    break;
                                }
                                tPhone.BeginEdit();
                                tPhone.Name = phoneType;
                                tPhone.EndEdit();
                                break;
                            }
                        }
                        if (!hasThePhoneNumber)
                        {
                            destContact.Sips.Add(phoneType, sPhone.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 原手机存在与目的手机则不加，原手机联系人Email不存在则加
        /// </summary>
        /// <param name="srcContact"></param>
        /// <param name="destContact"></param>
        private void MergeEmail(IContact srcContact, IContact destContact)
        {
            // Emails are compared as stored, without normalization, using Global.SameText. A match
            // may be relabeled, and an unmatched email is added under the converted label.
            foreach (IContactNormalProperty sEmail in srcContact.Emails)
            {
                if (sEmail.ItemState != DataItemState.Deleted)
                {
                    bool hasTheEmail = false;

                    //仅仅носителя类型的
                    string emailType = ConvertLabel(this.sourceDevice, sEmail.Name, this.destDevice, PropertyLabelType.Email);
                    if (!string.IsNullOrEmpty(sEmail.Value))
                    {
                        foreach (IContactNormalProperty tEmail in destContact.Emails)
                        {
                            if (Global.SameText(sEmail.Value, tEmail.Value))
                            {
                                hasTheEmail = true;
                                if (Global.SameText(emailType, tEmail.Name))
                                {
                                    break;
                                }
                                tEmail.BeginEdit();
                                tEmail.Name = emailType;
                                tEmail.EndEdit();
                                break;
                            }
                        }
                        if (!hasTheEmail)
                        {
                            destContact.Emails.Add(emailType, sEmail.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 原手机存在与目的手机则不加，原手机联系人IM地址不存在则加
        /// </summary>
        /// <param name="srcContact"></param>
        /// <param name="destContact"></param>
        private void MergeIM(IContact srcContact, IContact destContact)
        {
            // Same rule as MergeEmail, for instant-messaging addresses.
            foreach (IContactNormalProperty sIM in srcContact.IMAddresses)
            {
                if (sIM.ItemState != DataItemState.Deleted)
                {
                    bool hasTheIM = false;

                    //仅仅носителя类型的
                    string emailType = ConvertLabel(this.sourceDevice, sIM.Name, this.destDevice, PropertyLabelType.IM);
                    if (!string.IsNullOrEmpty(sIM.Value))
                    {
                        foreach (IContactNormalProperty tIM in destContact.IMAddresses)
                        {
                            if (Global.SameText(sIM.Value, tIM.Value))
                            {
                                hasTheIM = true;
                                if (Global.SameText(emailType, tIM.Name))
                                {
                                    break;
                                }
                                tIM.BeginEdit();
                                tIM.Name = emailType;
                                tIM.EndEdit();
                                break;
                            }
                        }
                        if (!hasTheIM)
                        {
                            destContact.IMAddresses.Add(emailType, sIM.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 原手机存在与目的手机则不加，原手机联系人Date不存在则加
        /// </summary>
        /// <param name="srcContact"></param>
        /// <param name="destContact"></param>
        private void MergeDate(IContact srcContact, IContact destContact)
        {
            // Deleted source dates are skipped. Dates have no empty-value check, so every
            // remaining date is either matched or added.
            foreach (IContactDateProperty sDate in srcContact.Dates)
            {
                if (sDate.ItemState != DataItemState.Deleted)
                {
                    bool hasTheDate = false;

                    //仅仅носителя类型的
                    string dateTypeName;
                    // This overload also returns the source label's LabelName. It is compared with
                    // the destination label name resolved for each destination date, so two labels
                    // with different ids but the same label name still count as the same type.
                    string dateType = ConvertLabel(this.sourceDevice, sDate.Name, this.destDevice, PropertyLabelType.Date, out dateTypeName);
                        foreach (IContactDateProperty tDate in destContact.Dates)
                        {
                            string _sourceDateLabel, _destDateLabel;
                            GetContactPropertyType(tDate.Name, destDevice, PropertyLabelType.Date, out _sourceDateLabel, out _destDateLabel);

                            // Only the calendar day is compared, because .Date drops the time. A
                            // destination date on the same day with an unrelated label does not
                            // match, so the source date is added as a second entry.
                            if (sDate.Value.Date == tDate.Value.Date)
                            {
                                if (Global.SameText(dateType, tDate.Name) || string.Equals(dateTypeName, _destDateLabel, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    hasTheDate = true;
                                    if (Global.SameText(dateType, tDate.Name))
                                    {
                                        break;
                                    }
                                    tDate.BeginEdit();
                                    tDate.Name = dateType;
                                    tDate.EndEdit();
                                    break;
                                }   
                            }
                        }
                        if (!hasTheDate)
                        {
                            destContact.Dates.Add(dateType, sDate.Value);
                        }
                }
            }
        }

        /// <summary>
        /// 原手机存在与目的手机则不加，原手机联系人Address不存在则加
        /// </summary>
        /// <param name="srcContact"></param>
        /// <param name="destContact"></param>
        private void MergeAddress(IContact srcContact, IContact destContact)
        {
            // Deleted source addresses are skipped. Street is compared with Global.SameTextStart
            // and the other five parts with Global.SameText. A match may be relabeled; an
            // unmatched address is added field by field.
            foreach (IAddressProperty sAddress in srcContact.Addresses)
            {
                if (sAddress.ItemState != DataItemState.Deleted)
                {
                    bool hasTheAddress = false;
                    //仅仅носителя类型的
                    string addrType = ConvertLabel(this.sourceDevice, sAddress.Name, this.destDevice, PropertyLabelType.Address);

                    foreach (IAddressProperty tAddress in destContact.Addresses)
                    {
                        if (Global.SameTextStart(sAddress.Street, tAddress.Street) &&
                            Global.SameText(sAddress.City, tAddress.City) &&
                            Global.SameText(sAddress.Province, tAddress.Province) &&
                            Global.SameText(sAddress.Country, tAddress.Country) &&
                            Global.SameText(sAddress.PostalCode, tAddress.PostalCode) &&
                            Global.SameText(sAddress.POBox, tAddress.POBox))
                        {
                            hasTheAddress = true;
                            if (Global.SameText(addrType, tAddress.Name))
                            {
                                break;
                            }
                            tAddress.BeginEdit();
                            tAddress.Name = addrType;
                            tAddress.EndEdit();
                            break;
                        }
                    }
                    if (!hasTheAddress)
                    {
                        IAddressProperty prop = destContact.Addresses.Add(addrType);
                        prop.Address = sAddress.Address;
                        prop.Country = sAddress.Country;
                        prop.Province = sAddress.Province;
                        prop.City = sAddress.City;
                        prop.Street = sAddress.Street;
                        prop.PostalCode = sAddress.PostalCode;
                        prop.POBox = sAddress.POBox;
                    }
                }
            }
        }

        /// <summary>
        /// 原手机存在与目的手机则不加，原手机联系人Organization不存在则加
        /// </summary>
        /// <param name="srcContact"></param>
        /// <param name="destContact"></param>
        private void MergeOrganization(IContact srcContact, IContact destContact)
        {
            // An organization matches only when company, title, department, job and office
            // location all compare equal. An unmatched one is added with those five fields under
            // the converted label.
            foreach (IOrganizationProperty sOrg in srcContact.Organizations)
            {
                if (sOrg.ItemState != DataItemState.Deleted)
                {
                    bool hasTheOrg = false;

                    //仅仅носителя类型的
                    string orgType = ConvertLabel(this.sourceDevice, sOrg.Name, this.destDevice, PropertyLabelType.Organization);

                    foreach (IOrganizationProperty tOrg in destContact.Organizations)
                    {
                        if (Global.SameText(sOrg.Company, tOrg.Company) &&
                            Global.SameText(sOrg.Title, tOrg.Title) &&
                            Global.SameText(sOrg.Department, tOrg.Department) &&
                            Global.SameText(sOrg.Job, tOrg.Job) &&
                            Global.SameText(sOrg.OfficeLocation, tOrg.OfficeLocation))
                        {
                            hasTheOrg = true;
                            if (Global.SameText(orgType, tOrg.Name))
                            {
                                break;
                            }
                            tOrg.BeginEdit();
                            tOrg.Name = orgType;
                            tOrg.EndEdit();
                            break;
                        }
                    }
                    if (!hasTheOrg)
                    {
                        IOrganizationProperty prop = destContact.Organizations.Add(orgType, sOrg.Company, sOrg.Title);
                        prop.Department = sOrg.Department;
                        prop.Job = sOrg.Job;
                        prop.OfficeLocation = sOrg.OfficeLocation;
                    }
                }
            }
        }
       
        /// <summary>
        /// 原手机存在与目的手机则不加，原手机联系人Website不存在则加
        /// </summary>
        /// <param name="srcContact"></param>
        /// <param name="destContact"></param>
        private void MergeWebSite(IContact srcContact, IContact destContact)
        {
            // Same rule as MergeEmail, for websites: values are compared as stored, a match may be
            // relabeled, and an unmatched site is added.
            foreach (IContactNormalProperty sSite in srcContact.Websites)
            {
                if (sSite.ItemState != DataItemState.Deleted)
                {
                    bool hasTheSite = false;

                    //仅仅носителя类型的
                    string siteType = ConvertLabel(this.sourceDevice, sSite.Name, this.destDevice, PropertyLabelType.Website);
                    if (!string.IsNullOrEmpty(sSite.Value))
                    {
                        foreach (IContactNormalProperty tSite in destContact.Websites)
                        {
                            if (Global.SameText(sSite.Value, tSite.Value))
                            {
                                hasTheSite = true;
                                if (Global.SameText(siteType, tSite.Name))
                                {
                                    break;
                                }
                                tSite.BeginEdit();
                                tSite.Name = siteType;
                                tSite.EndEdit();
                                break;
                            }
                        }
                        if (!hasTheSite)
                        {
                            destContact.Websites.Add(siteType, sSite.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same logic as MergeNickName, for notes, with DividedNote choosing between separate
        /// values and one appended value.
        /// </summary>
        private void MergeNote(IContact srcContact, IContact destContact)
        {
            foreach (IContactStringProperty note in srcContact.Notes)
            {
                if (note.ItemState != DataItemState.Deleted && !string.IsNullOrEmpty(note.Value))
                {
                    //是否多值
                    if ((destCapacitabibities & ContactCapacitabilities.DividedNote) == ContactCapacitabilities.DividedNote)
                    {
                        if (!PropExists(destContact.Notes, note.Value))
                        {
                            destContact.Notes.Add(note.Value);
                        }
                    }
                    else
                    {
                        IContactStringProperty prop;
                        if (!FindProp(destContact.Notes, note.Value, out prop))
                        {
                            if (null != prop)
                            {
                                prop.BeginEdit();
                                prop.Value += Environment.NewLine + note.Value;
                                prop.EndEdit();
                            }
                            else
                            {
                                destContact.Notes.Add(note.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the destination contact the group ids that correspond to its source groups.
        /// Contacts without groups may instead be linked to the special groups made by
        /// CreateSpecialGroupOnDestDevice. Ids already present are never added twice.
        /// </summary>
        private void ProcessContactGroup(IContact sContact, IContact targetContact)
        {
            //如果源组数据都有组信息，才要建立组之间的关系
            if (sContact.Groups.Count > 0)
            {
                // In UmsAop mode, groups were copied with their account names, so a group is found
                // by the contact's account name plus the group name. Contacts with an empty
                // account name never match, because FindDestGroup requires a non-empty account.
                if (destDevice.Connection.Mode == DeviceConnectionMode.UmsAop)
                {
                    foreach (IContactGroupProperty cg in sContact.Groups)
                    {
                        //查找目标集合相同账户，相同名称的组
                        IContactGroup tCg = FindDestGroup(sContact.AccountName, cg.Name);
                        if (tCg != null)
                        {
                            int groupId = tCg.Id;
                            if (!targetContact.Groups.Contains(groupId))
                            {
                                targetContact.Groups.Add(groupId);
                            }
                        }
                    }
                }
                else
                {
                    // In other modes, every source group is tested against every destination
                    // group, so one source group can link the contact to more than one destination
                    // group.
                    foreach (IContactGroupProperty cg in sContact.Groups)
                    {
                        foreach (IContactGroup tCg in destDevice.ContactManager.Groups)
                        {
                            if (IsContactBelongsToGroup(sContact, cg, tCg))
                            {
                                int groupId = tCg.Id;
                                if (!targetContact.Groups.Contains(groupId))
                                {
                                    targetContact.Groups.Add(groupId);
                                }
                            }
                        }
                    }
                }

            }
            //联系人有账户信息,并且本身没有组信息，说明该联系人是无组的
            else if (GetSourceAccountType(sContact.AccountName) != AccountKind.system)
            {
                if (IsAnyAccountGroupContainsContacts(sContact.AccountName))
                {
                    //说明有分类，那么，如果是无组联系人应该以账户为名称建立一个特殊组用于存放无组联系人
                    int groupID = -1;
                    // With a source AccountType of "work", the group looked up is "Ungrouped_work"
                    // in the default account. That is the name CreateSpecialGroupOnDestDevice
                    // creates for such accounts.
                    string groupName = "Ungrouped";
                    if (!string.IsNullOrEmpty(sContact.AccountType))
                    {
                        groupName = GroupNameConcatAccount(groupName, sContact.AccountName, sContact.AccountType);
                        groupID = GetGroupIDByName(groupName, defaultAccountName);
                        if (groupID > -1)
                        {
                            if (!targetContact.Groups.Contains(groupID))
                            {
                                targetContact.Groups.Add(groupID);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    //说明没有分类，那么，如果是无组联系人应该链接到相应的账户组，USIM则链接在SIM账户，系统账户则链接至系统账户
                    int phoneGroupID = GetGroupIDByName(sContact.AccountType, defaultAccountName);
                    if (phoneGroupID > -1)
                    {
                        if (!targetContact.Groups.Contains(phoneGroupID))
                        {
                            targetContact.Groups.Add(phoneGroupID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only destination groups that belong to the default account can match. Each test returns
        /// true on success, and the tests run in a fixed order.
        /// </summary>
        private bool IsContactBelongsToGroup(IContact sourceContact, IContactGroupProperty contactGroup, IContactGroup targetGroup)
        {
            //当前组是否归属默认账户组
            if (Global.SameText(targetGroup.AccountName, defaultAccountName))
            {
                // For system-kind source accounts, the plain group name taken from the contact's
                // group property is enough.
                if (GetSourceAccountType(sourceContact.AccountName) == AccountKind.system && Global.SameText(contactGroup.Name, targetGroup.Name))
                {
                    return true;
                }
                //结果一个非默认账户的联系人且名称和源设备组名称相等即是
                string groupName = GetGroupNameById(sourceDevice, contactGroup.GroupId);
                //如果上面的判断条件不成立时，这里才比较组名很有必要
                if (Global.SameText(groupName, targetGroup.Name))
                {
                    return true;
                }
                //如果名称不同，那么比较源组名称和账户类型一起构成的名称是否相等
                groupName = GroupNameConcatAccount(groupName, sourceContact.AccountName, sourceContact.AccountType);
                if (Global.SameText(groupName, targetGroup.Name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the id of the first destination group whose name and account both match, or -1
        /// when none does. Callers treat any value above -1 as found.
        /// </summary>
        private int GetGroupIDByName(string groupName, string accountName)
        {
            foreach (IContactGroup tGroup in destDevice.ContactManager.Groups)
            {
                if (Global.SameText(tGroup.Name, groupName) && Global.SameText(tGroup.AccountName, accountName))
                {
                    return tGroup.Id;
                }
            }
            return -1;
        }

        /// <summary>
        /// Linear search of the device's groups by id. It returns an empty string when no group has
        /// that id.
        /// </summary>
        private string GetGroupNameById(IMobileDevice device, int groupId)
        {
            foreach (IContactGroup sGroup in device.ContactManager.Groups)
            {
                if (sGroup.Id == groupId)
                {
                    return sGroup.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds every source SIP entry, with no ItemState check, under the label converted for
        /// PropertyLabelType.SIP.
        /// </summary>
        private void TransferRowToSip(IContactNormalPropertyList sSips, IContact tContact)
        {
            foreach (IContactNormalProperty pSip in sSips)
            {
                string sType = ConvertLabel(this.sourceDevice, pSip.Name, this.destDevice, PropertyLabelType.SIP);
                tContact.Sips.Add(sType, pSip.Value);
            }
        }

        /// <summary>
        /// Copies each address field by field under the converted label. When the source has no
        /// separate street, the whole address text is also placed in Street.
        /// </summary>
        private void TransferRowToAddress(IContactAddressPropertyList sAddresses, IContact tContact)
        {
            foreach (IAddressProperty p in sAddresses)
            {
                string sType = ConvertLabel(this.sourceDevice, p.Name, this.destDevice, PropertyLabelType.Address);
                IAddressProperty prop = tContact.Addresses.Add(sType);
                prop.City = p.City;
                prop.Country = p.Country;
                prop.POBox = p.POBox;
                prop.PostalCode = p.PostalCode;
                prop.Province = p.Province;
                prop.ExtendedData = p.ExtendedData;
                prop.Address = p.Address;
                if (string.IsNullOrEmpty(p.Street))
                {
                    prop.Street = p.Address;//街道先改为地址
                }
                else
                {
                    prop.Street = p.Street;
                }
            }
        }

        /// <summary>
        /// Non-deleted phone numbers are added as stored, with their Primary flag. No normalization
        /// or de-duplication is done here, because the contact is new.
        /// </summary>
        private void TransferRowToPhoneNumbers(IContactNormalPropertyList sPhones, IContact tContact)
        {
            foreach (IContactNormalProperty p in sPhones)
            {
                if (p.ItemState != DataItemState.Deleted)
                {
                    string sType = ConvertLabel(this.sourceDevice, p.Name, this.destDevice, PropertyLabelType.PhoneNumber);
                    IContactNormalProperty cp = tContact.PhoneNumbers.Add(sType, p.Value);
                    cp.Primary = p.Primary;
                }
            }
        }

        /// <summary>
        /// Non-deleted organizations are added with company and title, and then the remaining
        /// organization fields are copied.
        /// </summary>
        private void TransferRowToOrg(IContactOrganizationPropertyList sOrgs, IContact tContact)
        {
            foreach (IOrganizationProperty p in sOrgs)
            {
                if (p.ItemState != DataItemState.Deleted)
                {
                    string sType = ConvertLabel(this.sourceDevice, p.Name, this.destDevice, PropertyLabelType.Organization);
                    IOrganizationProperty prop = tContact.Organizations.Add(sType, p.Company, p.Title);
                    prop.Symbol = p.Symbol;
                    prop.Job = p.Job;
                    prop.Title = p.Title;
                    prop.CompanyPronunciation = p.CompanyPronunciation;
                    prop.Department = p.Department;
                    prop.OfficeLocation = p.OfficeLocation;
                }
            }
        }

        /// <summary>
        /// Non-deleted IM addresses are added with their ServiceProvider carried over.
        /// </summary>
        private void TransferRowToIM(IContactIMPropertyList sIMs, IContact tContact)
        {
            foreach (IContactIMProperty p in sIMs)
            {
                if (p.ItemState != DataItemState.Deleted)
                {
                    string sType = ConvertLabel(this.sourceDevice, p.Name, this.destDevice, PropertyLabelType.IM);
                    IContactIMProperty prop = tContact.IMAddresses.Add(sType, p.Value);
                    prop.ServiceProvider = p.ServiceProvider;
                }
            }
        }

        /// <summary>
        /// Non-deleted emails are added with their Primary flag.
        /// </summary>
        private void TransferRowToEmails(IContactNormalPropertyList sEmails, IContact tContact)
        {
            foreach (IContactNormalProperty p in sEmails)
            {
                if (p.ItemState != DataItemState.Deleted)
                {
                    string sType = ConvertLabel(this.sourceDevice, p.Name, this.destDevice, PropertyLabelType.Email);
                    IContactNormalProperty prop = tContact.Emails.Add(sType, p.Value);
                    prop.Primary = p.Primary;
                }
            }
        }


        /// <summary>
        /// Non-deleted websites are added under the converted label.
        /// </summary>
        private void TransferRowToWeb(IContactNormalPropertyList sWebSites, IContact tContact)
        {
            foreach (IContactNormalProperty p in sWebSites)
            {
                if (p.ItemState != DataItemState.Deleted)
                {
                    string sType = ConvertLabel(this.sourceDevice, p.Name, this.destDevice, PropertyLabelType.Website);
                    tContact.Websites.Add(sType, p.Value);
                }
            }
        }

        /// <summary>
        /// Non-deleted dates are added under the converted label. The value is passed through
        /// Convert.ToDateTime.
        /// </summary>
        private void TransferRowToDate(IContactDatePropertyList sDates, IContact tContact)
        {
            foreach (IContactDateProperty dp in sDates)
            {
                if (dp.ItemState != DataItemState.Deleted)
                {
                    string sType = ConvertLabel(this.sourceDevice, dp.Name, this.destDevice, PropertyLabelType.Date);
                    //比如苹果设置为发糖日期，可是传过去需要是一个正常的日期
                    tContact.Dates.Add(sType, Convert.ToDateTime(dp.Value));
                }
            }
        }

        /// <summary>
        /// Non-deleted nicknames are added as separate values, whatever DividedNick says, since the
        /// contact is new.
        /// </summary>
        private void TransferRowToNickName(IContactStringPropertyList sNicks, IContact tContact)
        {
            foreach (IContactStringProperty dp in sNicks)
            {
                if (dp.ItemState != DataItemState.Deleted)
                {
                    tContact.NickNames.Add(dp.Value);
                }
            }
        }

        /// <summary>
        /// Non-deleted notes are added as separate values, without the DividedNote handling used
        /// when merging.
        /// </summary>
        private void TransferRowToNote(IContactStringPropertyList sNotes, IContact tContact)
        {
            foreach (IContactStringProperty dp in sNotes)
            {
                if (dp.ItemState != DataItemState.Deleted)
                {
                    tContact.Notes.Add(dp.Value);
                }
            }
        }

        /// <summary>
        /// Copies contact-level fields to a newly added contact. The given and family names were
        /// already supplied to Add.
        /// </summary>
        private void TransferRowToContact(IContact sContact, IContact dContact)
        {
            //Android默认账号不一定是手机账户，所以导入手机联系人入org.anroi.eas账号可能无法正常同步，所以强制指定优先选中手机账户
            if (!string.IsNullOrEmpty(defaultAccountName))
            {
                dContact.AccountName = defaultAccountName;
                dContact.AccountType = defaultAccountType;
            }
            else
            {
                dContact.AccountName = sContact.AccountName;
                dContact.AccountType = sContact.AccountType;
            }
            dContact.CreateTime = sContact.CreateTime;
            dContact.ModifiedTime = sContact.ModifiedTime;
            dContact.Favorited = sContact.Favorited;
            dContact.FamilyPronunciation = sContact.FamilyPronunciation;
            dContact.GivenPronunciation = sContact.GivenPronunciation;
            dContact.MiddlePronunciation = sContact.MiddlePronunciation;
            dContact.MiddleName = sContact.MiddleName;
            dContact.FullName = sContact.FullName;
            dContact.Picture = sContact.Picture;
            dContact.PictureData = sContact.PictureData;
            dContact.RingTone = sContact.RingTone;
            dContact.Suffix = sContact.Suffix;
            dContact.Prefix = sContact.Prefix;
        }

        /// <summary>
        /// Translates a source label reference into the label the destination uses. It resolves the
        /// source label by id or name, then maps it through GetContactLabelTypeID. If the source
        /// label cannot be found, the value is returned unchanged. The lookups use the sourceDevice
        /// and destDevice fields, so the same-named parameters do not affect the result.
        /// </summary>
        private string ConvertLabel(IMobileDevice sourceDevice, string value, IMobileDevice destDevice, PropertyLabelType labelType)
        {
            string name;
            string labelName;
            if (GetContactPropertyType(value, this.sourceDevice, labelType, out name, out labelName))
            {
                return GetContactLabelTypeID(name, labelName, this.destDevice, labelType);
            }
            return value;
        }

        /// <summary>
        /// Same translation as the overload above; labelName also returns the source label's
        /// LabelName, or an empty string if no source label was found.
        /// </summary>
        private string ConvertLabel(IMobileDevice sourceDevice, string value, IMobileDevice destDevice, PropertyLabelType labelType, out string labelName)
        {
            string name;
            if (GetContactPropertyType(value, this.sourceDevice, labelType, out name, out labelName))
            {
                return GetContactLabelTypeID(name, labelName, this.destDevice, labelType);
            }
            return value;
        }

        /// <summary>
        /// A value that parses as an integer is treated as a label id; any other value is looked up
        /// as a label name, both within the given label type. For example, "2" calls Find(2, type),
        /// while "Mobile" calls Find("Mobile", type). On failure both outputs are empty strings.
        /// </summary>
        private bool GetContactPropertyType(string value, IMobileDevice device, PropertyLabelType labelType, out string name, out string labelName)
        {
            int id;
            if (int.TryParse(value, out id))
            {
                IContactPropertyLabel label = device.ContactManager.Labels.Find(id, labelType);
                if ( label != null)
                {
                    name = label.Name;
                    labelName = label.LabelName;
                    return true;
                }
            }
            else
            {
                IContactPropertyLabel label = device.ContactManager.Labels.Find(value, labelType);
                if (label != null)
                {
                    name = label.Name;
                    labelName = label.LabelName;
                    return true;
                }
            }
            name = string.Empty;
            labelName = string.Empty;
            return false;
        }

        /// <summary>
        /// Scans the destination labels of the type and takes the first whose LabelName or Name
        /// matches, ignoring case. A standard label gives its numeric id as a string, and a custom
        /// label gives its LabelName; a custom label whose Name equals its LabelName is skipped and
        /// the scan continues.
        /// </summary>
        private string GetContactLabelTypeID(string name, string labelName, IMobileDevice device, PropertyLabelType labelType)
        {
            IContactPropertyLabel[] labels = device.ContactManager.Labels.GetLabels(labelType);
            if (labels != null)
            {
                foreach (IContactPropertyLabel one in labels)
                {
                    if ((string.Compare(one.LabelName, labelName, true) == 0) || (string.Compare(one.Name, name, true) == 0))
                    {
                        if (one.Kind == PropertyLabelKind.Standard)
                        {
                            return one.Id.ToString();
                        }
                        else if (!string.Equals(one.Name, one.LabelName))
                        {
                            return one.LabelName;
                        }
                    }
                }
            }
            // If nothing matches, the source LabelName is returned, or Name when LabelName is
            // empty. The property then carries a text label instead of an id.
            if (string.IsNullOrEmpty(labelName))
            {
                return name;
            }
            else
            {
                return labelName;
            }
        }

        /// <summary>
        /// Groups are transferred only when both devices report the GroupAdd capability. UmsAop
        /// destinations get each source group by name with its account; the other modes go through
        /// TransferAndroidOrIOSGroupToOther.
        /// </summary>
        private void TransferContactGroups()
        {
            //联系人分组数据传输
            IContactManager src = sourceDevice.ContactManager;
            IContactManager des = destDevice.ContactManager;
            IContactGroupList tGroups = des.Groups;
            IContactGroupList sGroups = src.Groups;
            if ((src.Capacitabibities & ContactCapacitabilities.GroupAdd) == ContactCapacitabilities.GroupAdd && (des.Capacitabibities & ContactCapacitabilities.GroupAdd) == ContactCapacitabilities.GroupAdd)
            {
                //目的目前仅支持添加到与默认账户，所以，先判断是否存在，若存在则不添加，若不存在则添加到默认账户中。注意，源设备中不在账户
                //下的组默认添加到phone账户下
                if (destDevice.Connection.Mode == DeviceConnectionMode.UmsAop)
                {
                    foreach (IContactGroup group in sGroups)
                    {
                        if (base.IsCancelled)
                        {
                            return;
                        }
                        // Lookup is by name only, so a source group whose name already exists on
                        // the destination is not added again, even under a different account.
                        if (tGroups.Find(group.Name) == null)
                        {
                            IContactGroup newGroup = des.Groups.Add(group.Name);
                            newGroup.AccountName = group.AccountName;
                            newGroup.AccountType = group.AccountType;
                        }
                    }

                    curTask = des.Groups.Save();
                    if (curTask != null)
                    {
                        curTask.WaitDone();
                        curTask = null;
                    }
                }
                else
                {
                    TransferAndroidOrIOSGroupToOther();
                }
            }
        }

        /// <summary>
        /// Builds the name used for a group of a non-system account. For example, ("Family",
        /// "work") gives "Family_work", "Family_work" stays unchanged, an empty group name gives
        /// "work", and an empty type leaves the group name as is. The accountName argument is not
        /// used.
        /// </summary>
        private string GroupNameConcatAccount(string groupName, string accountName, string accountType)
        {
            //对于Org.Andriod.Exchange账户而言，账户名称为空,需要判断账户名和组名是否含有account对应的类型
            //判断组名是否与账户类型相同，以防止相反的方式组名和账户名同时存在相同的名称
            if (string.IsNullOrEmpty(groupName))
            {
                return accountType;
            }
            if (!string.IsNullOrEmpty(accountType) && !(groupName.EndsWith("_" + accountType, StringComparison.CurrentCultureIgnoreCase)))
            {
                return groupName = groupName + "_" + accountType;
            }
            return groupName;
        }

        /// <summary>
        /// Returns the kind of the named source account. An empty name, or one not in
        /// dictSourceAccounts, returns default(AccountKind).
        /// </summary>
        private AccountKind GetSourceAccountType(string accountName)
        {
            if (string.IsNullOrEmpty(accountName))
            {
                return default(AccountKind);
            }
            IContactAccount account;
            if (dictSourceAccounts.TryGetValue(accountName, out account))
            {
                return account.Kind;
            }
            else 
            {
                return default(AccountKind);
            }
        }

        /// <summary>
        /// Returns the first destination group with the given name in the given account. An empty
        /// account name always returns null.
        /// </summary>
        private IContactGroup FindDestGroup(string accountName, string groupName)
        {
            foreach (IContactGroup group in destDevice.ContactManager.Groups)
            {
                if (Global.SameText(groupName, group.Name) && !string.IsNullOrEmpty(accountName) && Global.SameText(group.AccountName, accountName))
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// 当源传输目的时，数据
        /// 因为含有账户的不会跨账户，所以无需特殊处理
        /// </summary>
        private void TransferAndroidOrIOSGroupToOther()
        {
            // The special groups are created before the ordinary ones. Groups with no source
            // contacts are skipped, and each created group goes into the default account.
            CreateSpecialGroupOnDestDevice();
            foreach (IContactGroup group in sourceDevice.ContactManager.Groups)
            {
                if (IsSourceGroupContainsContact(group.Id))
                {
                    string newGroupName = group.Name;
                    // Groups of non-system accounts get the account type appended, which keeps
                    // identically named groups from different accounts apart, since they all land
                    // in the default account.
                    if (GetSourceAccountType(group.AccountName) != AccountKind.system)
                    {
                        newGroupName = GroupNameConcatAccount(newGroupName, group.AccountName, group.AccountType);
                    }
                    AddNewGroup(newGroupName);
                }
            }
            // When this runs inside TransferContact's open transaction, the group save is not
            // awaited here and completes with the commit.
            curTask = destDevice.ContactManager.Groups.Save();
            if (!inTransaction && curTask != null)
            {
                curTask.WaitDone();
            }
            curTask = null;
        }

        /// <summary>
        /// Adds the group to the default account only if no group with that name exists there. When
        /// defaultAccountName is empty, FindDestGroup never matches, so each call adds a group.
        /// </summary>
        private void AddNewGroup(string newGroupName)
        {
            if (FindDestGroup(defaultAccountName, newGroupName) == null)
            {
                IContactGroup newGroup = destDevice.ContactManager.Groups.Add(newGroupName);
                newGroup.AccountName = defaultAccountName;
                newGroup.AccountType = defaultAccountType;
            }
        }

        /// <summary>
        /// For each source account that holds contacts, creates the group its ungrouped contacts
        /// will be linked to. The names match exactly what ProcessContactGroup looks up later.
        /// </summary>
        private void CreateSpecialGroupOnDestDevice()
        {
            foreach (IContactAccount account in sourceDevice.ContactManager.Accounts)
            {
                if (IsSourceAccountContainsContact(account.Name))
                {
                    //PBAP传输账户时是需要特殊处理iOS99和Android账户
                    if (IsAnyAccountGroupContainsContacts(account.Name))
                    {
                        // Accounts with populated groups get an "Ungrouped_<type>" group, but only
                        // if some of their contacts have no group and the account is not of the
                        // system kind.
                        if (IsAccountContainsUngroupedContact(account) && account.Kind != AccountKind.system)
                        {
                            string groupName = "Ungrouped";
                            groupName = GroupNameConcatAccount(groupName, account.Name, account.Type);
                            AddNewGroup(groupName);
                        }
                    }
                    else
                    {
                        // Accounts whose groups hold no contacts get a group named after the
                        // account type, unless they are of the system kind.
                        if (account.Kind != AccountKind.system)
                        {
                            AddNewGroup(account.Type);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one source contact of the account has no groups. Accounts are
        /// matched by name.
        /// </summary>
        private bool IsAccountContainsUngroupedContact(IContactAccount account)
        {
            foreach (IContact one in sourceDevice.ContactManager.Contacts)
            {
                if (Global.SameText(one.AccountName, account.Name) && one.Groups.Count == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when any source group belongs to the named account.
        /// </summary>
        private bool IsSourceAccountContainsGroup(IContactAccount account)
        {
            foreach (IContactGroup one in sourceDevice.ContactManager.Groups)
            {
                if (Global.SameText(one.AccountName, account.Name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Cached per account name. A null name returns false without caching; an empty name is
        /// cached as false, because the loop requires a non-empty name. Otherwise the result is
        /// true when some group of the account has at least one contact.
        /// </summary>
        private bool IsAnyAccountGroupContainsContacts(string accountName)
        {
            if (accountName == null)
            {
                return false;
            }
            if (dictAccountGroups == null)
            {
                dictAccountGroups = new Dictionary<string, bool>();
            }
            if (dictAccountGroups.ContainsKey(accountName))
            {
                return dictAccountGroups[accountName];
            }
            foreach (IContactGroup group in sourceDevice.ContactManager.Groups)
            {
                if (!string.IsNullOrEmpty(accountName) && Global.SameText(group.AccountName, accountName) && IsSourceGroupContainsContact(group.Id))
                {
                    dictAccountGroups.Add(accountName, true);
                    return true;
                }
            }
            dictAccountGroups.Add(accountName, false);
            return false;
        }

        /// <summary>
        /// Cached per account name. The result is true when any source contact belongs to the
        /// account, and an empty name is cached as false.
        /// </summary>
        private bool IsSourceAccountContainsContact(string accountName)
        {
            if (dictAccountContacts == null)
            {
                dictAccountContacts = new Dictionary<string, bool>();
            }
            if (dictAccountContacts.ContainsKey(accountName))
            {
                return dictAccountContacts[accountName];
            }
            foreach (IContact contact in sourceDevice.ContactManager.Contacts)
            {
                if (!string.IsNullOrEmpty(accountName) && Global.SameText(contact.AccountName, accountName))
                {
                    dictAccountContacts.Add(accountName, true);
                    return true;
                }
            }
            dictAccountContacts.Add(accountName, false);
            return false;
        }

        /// <summary>
        /// Cached per group id. The result is true when any source contact lists the id among its
        /// groups, and the cache avoids rescanning all contacts for each group.
        /// </summary>
        private bool IsSourceGroupContainsContact(int groupID)
        {
            if (dictGroupIDContacts == null)
            {
                dictGroupIDContacts = new Dictionary<int, bool>();
            }
            if (dictGroupIDContacts.ContainsKey(groupID))
            {
                return dictGroupIDContacts[groupID];
            }
            foreach (IContact contact in sourceDevice.ContactManager.Contacts)
            {
                if (contact.Groups.Contains(groupID))
                {
                    dictGroupIDContacts.Add(groupID, true);
                    return true;
                }
            }
            dictGroupIDContacts.Add(groupID, false);
            return false;
        }

        /// <summary>
        /// Removes spaces from every name part, then tries several equalities in turn: full names,
        /// matching parts, family and given swapped, and joined parts in either order. For example,
        /// given "Mary Ann" with family "Smith" matches given "Mary", middle "Ann", family "Smith"
        /// through the joined form "MaryAnnSmith".
        /// </summary>
        private bool ContactNameEquals(IContact contact1, IContact contact2)
        {
            bool flag = false;

            string contactFullName1 = string.IsNullOrEmpty(contact1.FullName)?string.Empty: Regex.Replace(contact1.FullName, " +", "");
            string contactFullName2 = string.IsNullOrEmpty(contact2.FullName) ? string.Empty : Regex.Replace(contact2.FullName, " +", "");

            string contactFamilyName1 = string.IsNullOrEmpty(contact1.FamilyName) ? string.Empty : Regex.Replace(contact1.FamilyName, " +", "");
            string contactFamilyName2 = string.IsNullOrEmpty(contact2.FamilyName) ? string.Empty : Regex.Replace(contact2.FamilyName, " +", "");

            string contactMiddleName1 = string.IsNullOrEmpty(contact1.MiddleName) ? string.Empty : Regex.Replace(contact1.MiddleName, " +", "");
            string contactMiddleName2 = string.IsNullOrEmpty(contact2.MiddleName) ? string.Empty : Regex.Replace(contact2.MiddleName, " +", "");

            string contactGivenName1 = string.IsNullOrEmpty(contact1.GivenName) ? string.Empty : Regex.Replace(contact1.GivenName, " +", "");
            string contactGivenName2 = string.IsNullOrEmpty(contact2.GivenName) ? string.Empty : Regex.Replace(contact2.GivenName, " +", "");

            // Two contacts whose FullName are both null or empty compare equal here, so such
            // contacts fall back on the phone and email checks.
            if (contactFullName1 == contactFullName2)
            {
                flag = true;
            }
            else if (contactFamilyName1 == contactFamilyName2 && contactMiddleName1 == contactMiddleName2 && contactGivenName1 == contactGivenName2)
            {
                flag = true;
            }
            else if (contactFamilyName1 == contactGivenName2 && contactMiddleName1 == contactMiddleName2 && contactGivenName1 == contactFamilyName2)
            {
                flag = true;
            }
            else if ((contactGivenName1 + contactMiddleName1 + contactFamilyName1) == (contactGivenName2 + contactMiddleName2 + contactFamilyName2))
            {
                flag = true;
            }
            else if ((contactGivenName1 + contactMiddleName1 + contactFamilyName1) == (contactFamilyName2 + contactMiddleName2 + contactGivenName2))
            {
                flag = true;
            }
            else if ((contactFamilyName1 + contactMiddleName1 + contactGivenName1) == (contactFamilyName2 + contactMiddleName2 + contactGivenName2))
            {
                flag = true;
            }
            else if ((contactFamilyName1 + contactMiddleName1 + contactGivenName1) == (contactGivenName2 + contactMiddleName2 + contactFamilyName2))
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Two contacts that both have no numbers count as the same. If only one has numbers, the
        /// result is false; otherwise one shared number is enough. Both sides are normalized by
        /// removing spaces and hyphens.
        /// </summary>
        private  bool IsSameNumbers(IContact sContact, IContact destContact)
        {
            if (sContact.PhoneNumbers.Count == 0 && destContact.PhoneNumbers.Count == 0)
            {
                return true;
            }

            foreach (IContactNormalProperty phoneProp1 in sContact.PhoneNumbers)
            {
                string sContactValue = string.IsNullOrEmpty(phoneProp1.Value) ? string.Empty : Regex.Replace(phoneProp1.Value, "[ -]", string.Empty);
                foreach (IContactNormalProperty phoneProp2 in destContact.PhoneNumbers)
                {
                    string destContactValue = (string.IsNullOrEmpty(phoneProp2.Value) ? string.Empty : Regex.Replace(phoneProp2.Value,"[ -]",string.Empty));
                    if (Global.SameText(sContactValue, destContactValue))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as IsSameNumbers, for emails, but values are compared without normalization.
        /// </summary>
        private  bool IsSameEmails(IContact sContact, IContact destContact)
        {
            if (sContact.Emails.Count == 0 && destContact.Emails.Count == 0)
            {
                return true;
            }

            foreach (IContactNormalProperty phoneProp1 in sContact.Emails)
            {
                foreach (IContactNormalProperty phoneProp2 in destContact.Emails)
                {
                    if (Global.SameText(phoneProp1.Value, phoneProp2.Value))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first destination contact whose name, numbers and emails all pass the checks
        /// above. Each source contact scans the whole destination list.
        /// </summary>
        private bool FindSameContact(IContact sContact, IContactList tContactData, out IContact targetContact)
        {
            //先检查名称相等的联系人
                foreach (IContact tContact in tContactData)
                {
                    bool nameEquals = ContactNameEquals(sContact, tContact);
                    if (nameEquals)
                    {
                        //如果名称相等的情况下还需要判断电话和电子邮件的情况
                        bool numEquals = IsSameNumbers(sContact, tContact);
                        bool emailEquals = IsSameEmails(sContact, tContact);
                        if (nameEquals && numEquals && emailEquals)
                        { 
                            targetContact = tContact;
                            return true;
                        }
                    }
                }
            targetContact = null;
            return false;
        }

        /// <summary>
        /// Raises TransferDataFinished with the given count. OnSaveContact calls it with 1 for
        /// every save callback.
        /// </summary>
        private void ReprotTransferCount(int count)
        {
            if (TransferDataFinished != null)
            {
                TransferDataFinished(count);
            }
        }
        public event TransferFinishedHandler TransferDataFinished;

    }
}
