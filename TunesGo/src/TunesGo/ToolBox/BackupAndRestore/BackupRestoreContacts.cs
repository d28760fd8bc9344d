/*
 * Copies contacts from a source mobile device to a destination device, either as new entries or
 * merged into contacts the destination already holds. OnWork drives a fixed sequence: an optional
 * restore-time load of the destination data, then labels, accounts, the source-account lookup, the
 * default destination account, groups and finally contacts, checking the cancel flag between
 * steps. Each step queues changes on the destination's lists and then blocks on the returned async
 * task, which it stores in curTask so Cancel can abort it. Contacts are matched by name, phone and
 * email, then merged field by field or created, and saved singly, in transaction batches or as one
 * list.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ZALRELIN.Device;
using ZALRELIN.Common;

namespace TunesGo.ToolBox.BackupAndRestore
{
	/// <summary>
	/// Subclass of TransferMediaBase; the base supplies sourceDevice, destDevice,
	/// backupRestoreItem, IsCancelled, the transfer counters and OnProgress, all of which are used
	/// below.
	/// </summary>
	public class BackupRestoreContacts : TransferMediaBase
	{
		/// <summary>
		/// Set when a destination transaction has begun and cleared on rollback. TransferContacts
		/// uses it to decide whether to wait on per-contact saves and whether to count progress,
		/// and TransferAndroidOrIOSGroupToOther reads it before waiting.
		/// </summary>
		private bool inTransaction;

		/// <summary>
		/// Account name and type given to new groups and new contacts when not empty. Only
		/// InitDefaultAccount fills them, so they stay null when the destination is in
		/// ConnectedNormal mode.
		/// </summary>
		private String defaultAccountName;
		private String defaultAccountType;

		/// <summary>
		/// The async task currently being waited on. Each step assigns it before WaitDone and
		/// clears it afterwards, so Cancel can abort whatever is running.
		/// </summary>
		protected ZALRELIN.Device.IAsyncTask curTask;
		/// <summary>
		/// When true, a restore prepares the destination with LoadForErase instead of
		/// LoadIncremental.
		/// </summary>
		private bool IsErased;
		/// <summary>
		/// Destination contact capabilities, assigned in TransferContacts and consulted by
		/// MergeNote and MergeNickName to choose between multiple entries and a single combined
		/// entry.
		/// </summary>
		private ContactCapacitabilities destCapacitabibities;

		public BackupRestoreContacts(
			ZALRELIN.Device.IMobileDevice sourceDevice,
			ZALRELIN.Device.IMobileDevice destDevice,
			BackupRestoreItem backupRestoreItem, bool isErased = false)
			: base(sourceDevice, destDevice, backupRestoreItem)
		{
			this.IsErased = isErased;
		}

		#region TransferMediaBase 成员
		/// <summary>
		/// Cancels the running task first, if there is one, then raises the flag that every loop
		/// and every step in OnWork checks.
		/// </summary>
		public override void Cancel()
		{
			if (this.curTask != null)
			{
				this.curTask.Cancel();
			}
			base.IsCancelled = true;
		}
		/// <summary>
		/// Steps run in dependency order. Labels come before contacts because ConvertLabel looks
		/// labels up on the destination. InitSourceAccounts comes before groups because
		/// GetSourceAccountType reads dictSourceAccounts. InitDefaultAccount comes before groups
		/// because new groups take the default account. An exception in any step is logged, and the
		/// remaining steps are skipped.
		/// </summary>
		protected override bool OnWork(object workUserState)
		{

			bool result = false;
			if (this.IsCancelled)
			{
				return false;
			}
			// Only a restore prepares the destination; PerpareTransfer blocks until that load
			// finishes.
			if (this.backupRestoreItem.CurTransferType == TransferType.Restore)
			{
				this.PerpareTransfer();
			}

			if (this.IsCancelled)
			{
				return false;
			}



			try
			{
				//1.Label
				this.TransferLabels();
				if (this.IsCancelled)
				{
					return false;
				}

				//2.Account
				this.TransferAccounts();
				if (this.IsCancelled)
				{
					return false;
				}
				this.InitSourceAccounts();
				if (this.IsCancelled)
				{
					return false;
				}
				this.InitDefaultAccount();
				if (this.IsCancelled)
				{
					return false;
				}
				//3.Groups
				this.TransferContactGroups();
				if (this.IsCancelled)
				{
					return false;
				}
				//4.Transfercontacts
				this.TransferContacts();
			}
			catch (Exception ex)
			{
				Loger.WriteLine(ex.Message, ZALRELIN.Common.LogLevel.Error);
			}
			return result;
		}

		#endregion
		#region LoadData For Restore

		/// <summary>
		/// Raised for every step of the restore load task; a subscriber can stop the whole transfer
		/// by setting Cancel on the event arguments.
		/// </summary>
		public delegate void OnLoadStepChanged(object sender, IAsyncTaskStepEventArgs e);
		public event OnLoadStepChanged OnloadStepChanged;

		ZALRELIN.Device.IAsyncTask loadTask = null;
		/// <summary>
		/// Does nothing unless the destination contact manager implements IMobilePrepareSaveSync.
		/// The load runs synchronously: the step handler is attached, WaitDone blocks, and loadTask
		/// is cleared afterwards. Returns true in every case.
		/// </summary>
		private bool PerpareTransfer()
		{
			IMobilePrepareSaveSync prepareSave = this.destDevice.ContactManager as IMobilePrepareSaveSync;
			if (prepareSave != null)
			{
				PurposeOfPrepareSave purpose = PurposeOfPrepareSave.LoadIncremental;
				if (this.IsErased)
				{
					purpose = PurposeOfPrepareSave.LoadForErase;
				}
				this.loadTask = prepareSave.PrepareSave(purpose);
				if (this.loadTask != null)
				{
					this.loadTask.StepChanged += this.OnLoadSMSStepChanged;
					this.loadTask.WaitDone();
					this.loadTask = null;
				}
			}

			return true;
		}

		/// <summary>
		/// Forwards each step to OnloadStepChanged subscribers. If e.Cancel is set, the load task
		/// is cancelled and disposed and the whole transfer is flagged as cancelled, so OnWork
		/// stops right after PerpareTransfer returns.
		/// </summary>
		void OnLoadSMSStepChanged(object sender, IAsyncTaskStepEventArgs e)
		{
			if (OnloadStepChanged != null)
			{
				OnloadStepChanged(sender, e);
			}

			if (e.Cancel)
			{
				this.loadTask.Cancel();
				this.loadTask.Dispose();
				base.IsCancelled = true;
				this.Cancel();
			}
		}
		#endregion

		/// <summary>
		/// Runs only when the destination label list supports IMobileSync. Each source label is
		/// added with its id, names, type and kind, and Assign then copies its remaining data. A
		/// single Save pushes all of them; a cancel in mid-loop returns before that save.
		/// </summary>
		private void TransferLabels()
		{
			IMobileSync labels = this.destDevice.ContactManager.Labels as IMobileSync;
			if (labels != null)
			{
				foreach (IContactPropertyLabel label in this.sourceDevice.ContactManager.Labels)
				{
					IMobileAssignable dLabel = this.destDevice.ContactManager.Labels.Add(label.Id, label.LabelName, label.Name, label.LabelType, label.Kind) as IMobileAssignable;
					if (dLabel != null)
					{
						dLabel.Assign(label);
					}

					if (this.IsCancelled)
					{
						return;
					}
				}

				ZALRELIN.Device.IAsyncTask task = labels.Save(null);
				this.curTask = task;
				if (task != null)
				{
					task.WaitDone();
				}
				this.curTask = null;
			}
		}
		/// <summary>
		/// Same pattern as TransferLabels: a blank destination account is added for each source
		/// account and filled by Assign, and the list is then saved once.
		/// </summary>
		private void TransferAccounts()
		{
			IMobileSync accounts = this.destDevice.ContactManager.Accounts as IMobileSync;
			if (accounts != null)
			{
				foreach (IContactAccount account in this.sourceDevice.ContactManager.Accounts)
				{
					IMobileAssignable dAccount = this.destDevice.ContactManager.Accounts.Add() as IMobileAssignable;
					if (dAccount != null)
					{
						dAccount.Assign(account);
					}

					if (this.IsCancelled)
					{
						return;
					}
				}

				ZALRELIN.Device.IAsyncTask task = accounts.Save(null);
				this.curTask = task;
				if (task != null)
				{
					task.WaitDone();
				}
				this.curTask = null;
			}
		}
		#region InitData
		/// <summary>
		/// Source accounts keyed by name, built by InitSourceAccounts and read by
		/// GetSourceAccountType; it is null until OnWork reaches that step.
		/// </summary>
		Dictionary<String, IContactAccount> dictSourceAccounts;
		/// <summary>
		/// When two source accounts share a name, the first one enumerated is kept and later ones
		/// are skipped.
		/// </summary>
		private void InitSourceAccounts()
		{
			this.dictSourceAccounts = new Dictionary<string, IContactAccount>();
			foreach (IContactAccount account in this.sourceDevice.ContactManager.Accounts)
			{
				if (!this.dictSourceAccounts.ContainsKey(account.Name))
				{
					this.dictSourceAccounts.Add(account.Name, account);
				}
			}
		}
		/// <summary>
		/// Runs only when the destination is not in ConnectedNormal mode. It picks the first
		/// account whose CanAdd is true, because the IsNullOrEmpty test stops later accounts from
		/// replacing it; failing that, it picks the first account in the list. With no accounts the
		/// fields stay empty, and new contacts keep their source account.
		/// </summary>
		private void InitDefaultAccount()
		{
			if (this.destDevice.Connection.Mode != DeviceConnectionMode.ConnectedNormal)
			{
				IContactManager contactManager = this.destDevice.ContactManager;
				foreach (IContactAccount account in contactManager.Accounts)
				{
					if (string.IsNullOrEmpty(this.defaultAccountName) && account.CanAdd)
					{
						this.defaultAccountName = account.Name;
						this.defaultAccountType = account.Type;
					}
				}
				if (string.IsNullOrEmpty(this.defaultAccountName) && this.destDevice.ContactManager.Accounts.Count > 0)
				{
					IContactAccount account = contactManager.Accounts[0];
					this.defaultAccountName = account.Name;
					this.defaultAccountType = account.Type;
				}
			}
		}
		#endregion
		/// <summary>
		/// Each source contact is looked up on the destination. A match is merged between BeginEdit
		/// and EndEdit; otherwise a new contact is built from every property list. In both cases
		/// group membership is set before the properties.
		/// </summary>
		private void TransferContacts()
		{
			IContactList destContacts = this.destDevice.ContactManager.Contacts;
			this.destCapacitabibities = this.destDevice.ContactManager.Capacitabibities;
			MobileSyncMethods sourceSupportSync = destContacts.SupportSyncMethods;
			// noTrans is true when the destination contact list reports MobileTransaction support.
			// In that case the batch size comes from the transaction object instead of the default
			// 50, and a transaction opens before the loop.
			bool noTrans = (sourceSupportSync & MobileSyncMethods.MobileTransaction) == MobileSyncMethods.MobileTransaction;
			IMobileTransaction transaction = this.destDevice.ContactManager as IMobileTransaction;
			int batchCount = 50;
			int transCount = 0;
			if (noTrans)
			{
				batchCount = transaction.BatchCount;
				this.inTransaction = transaction.BeginTransaction();
			}
			foreach (IContact sContact in this.sourceDevice.ContactManager.Contacts)
			{
				// A cancel rolls back the open transaction, discarding the contacts queued since
				// the last commit.
				if (this.IsCancelled)
				{
					if (this.inTransaction)
					{
						transaction.Rollback();
						this.inTransaction = false;
					}
					return;
				}

				IContact destContact = null;
				try
				{
					if (FindSameContact(sContact, destContacts, out destContact))
					{
						destContact.BeginEdit();

						ProcessContactGroup(sContact, destContact);
						MergeContacts(destContact, sContact);
						destContact.EndEdit();
					}
					else
					{
						destContact = destContacts.Add(sContact.GivenName, sContact.MiddleName, sContact.FamilyName);
						ProcessContactGroup(sContact, destContact);
						TransferRowToContact(sContact, destContact);
						TransferRowToPhoneNumbers(sContact.PhoneNumbers, destContact);
						TransferRowToAddress(sContact.Addresses, destContact);
						TransferRowToOrg(sContact.Organizations, destContact);
						TransferRowToIM(sContact.IMAddresses, destContact);
						TransferRowToEmails(sContact.Emails, destContact);
						TransferRowToWeb(sContact.Websites, destContact);
						TransferRowToDate(sContact.Dates, destContact);
						TransferRowToNickName(sContact.NickNames, destContact);
						TransferRowToNote(sContact.Notes, destContact);
						TransferRowToSip(sContact.Sips, destContact);
					}
					// A contact is saved on its own only when the list supports SingleItemSync and
					// the contact actually changed. Inside a transaction the save is not waited
					// on, so saveResult stays true.
					var saveResult = true;
					if ((sourceSupportSync & MobileSyncMethods.SingleItemSync) == MobileSyncMethods.SingleItemSync &&
						destContact.ItemState != DataItemState.Unchanged)
					{
						this.curTask = destContact.Save(this.OnSaveContact);
						if (!this.inTransaction && this.curTask != null)
						{
							saveResult = this.curTask.WaitDone();
							this.curTask = null;
						}
					}
					if (!saveResult)
					{
						this.transferFailedCount++;
					}
					// Outside a transaction, the counter and progress advance here once for each
					// changed contact that saved; a merged contact that ended up unchanged adds
					// nothing.
					if (!this.inTransaction && (saveResult && destContact.ItemState != DataItemState.Unchanged))
					{
						this.transferedCount++;
						ProgressChangedEventArgs eventArgs = new ProgressChangedEventArgs(0, 1);
						this.OnProgress(eventArgs);
					}

					if (this.inTransaction)
					{
						transCount++;
					}
					// Batch commit: with batchCount 50, the 50th contact queued triggers Commit
					// and waits for it. transCount is then reset and a new transaction opens, so
					// at most 50 contacts are pending at any time.
					if (this.inTransaction && transCount >= batchCount)
					{
						this.curTask = transaction.Commit();
						this.curTask.WaitDone();
						this.curTask = null;

						transCount = 0;
						this.inTransaction = transaction.BeginTransaction();
					}
				}
				catch (Exception ex)
				{
					// A failure on one contact is logged with its full name, and the loop goes on
					// with the next contact.
					ZALRELIN.Common.Loger.WriteLine(String.Format("Transfer Contact {0} error: ", sContact.FullName) + ex.Message, LogLevel.Error);
					ZALRELIN.Common.Loger.Write(ex.StackTrace, LogLevel.Error);
				}
				// Title is used as a format string whose {0} receives the progress text; for
				// example, transferedCount 12 and TotalCount 40 give "(12/40)".
				this.backupRestoreItem.TitleText =
					String.Format(
						this.backupRestoreItem.Title, "(" + transferedCount.ToString() +
									"/" + this.backupRestoreItem.TotalCount.ToString() + ")");
			}
			// After the loop, an open transaction is rolled back on cancel, or committed when one
			// or more contacts are still pending since the last batch commit.
			if (this.inTransaction)
			{
				if (this.IsCancelled)
				{
					transaction.Rollback();
				}
				else if (transCount > 0)
				{
					this.curTask = transaction.Commit();
					this.curTask.WaitDone();
					this.curTask = null;
				}
			}

			// Lists that report ListSync are saved with one call at the end.
			if ((((IMobileSync)destContacts).SupportSyncMethods & MobileSyncMethods.ListSync) == MobileSyncMethods.ListSync)
			{
				this.curTask = destContacts.Save(null);
				if (this.curTask != null)
				{
					this.curTask.WaitDone();
				}
				this.curTask = null;
			}
		}
		private void OnSaveProgress(object sender, ProgressChangedEventArgs e)
		{
			int percentValue = e.ProgressPercentage;
		}
		/// <summary>
		/// Completion callback for per-contact saves. Every result except FailedInBlacklist counts
		/// as transferred. The title and progress are refreshed for every result, blacklisted ones
		/// included. A cancel seen here also cancels the running task.
		/// </summary>
		private void OnSaveContact(object sender, SyncCompletedEventArgs e)
		{
			if (e.Result != SyncResult.FailedInBlacklist)
			{
				transferedCount++;
				if (this.IsCancelled)
				{
					if (this.curTask != null)
					{
						this.curTask.Cancel();
					}
				}
			}
			this.backupRestoreItem.TitleText = String.Format(this.backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + this.backupRestoreItem.TotalCount.ToString() + ")");
			ProgressChangedEventArgs eventArgs = new ProgressChangedEventArgs(0, 1);
			this.OnProgress(eventArgs);
		}

		#region MergeContacts
		/// <summary>
		/// Merges the list properties first and the name and time fields last. Each helper adds
		/// source entries missing on the destination and relabels entries that already exist there.
		/// </summary>
		void MergeContacts(IContact destContact, IContact srcContact)
		{

			this.MergePhoneNumber(srcContact, destContact);
			this.MergeEmail(srcContact, destContact);
			this.MergeIM(srcContact, destContact);
			this.MergeDate(srcContact, destContact);
			this.MergeAddress(srcContact, destContact);
			this.MergeOrganization(srcContact, destContact);
			this.MergeWebSite(srcContact, destContact);

			this.MergeSip(srcContact, destContact);
			this.MergeNote(srcContact, destContact);
			this.MergePicture(srcContact, destContact);

			this.MergeNickName(srcContact, destContact);
			this.MergeName(srcContact, destContact);
		}
		/// <summary>
		/// Times and Favorited are always overwritten from the source. The text fields are copied
		/// only when the source value is not empty, so an empty source value never clears a
		/// destination value.
		/// </summary>
		void MergeName(IContact srcContact, IContact destContact)
		{
			destContact.CreateTime = srcContact.CreateTime;
			destContact.ModifiedTime = srcContact.ModifiedTime;

			if (!String.IsNullOrEmpty(srcContact.FamilyPronunciation))
			{
				destContact.FamilyPronunciation = srcContact.FamilyPronunciation;
			}
			destContact.Favorited = srcContact.Favorited;
			if (!String.IsNullOrEmpty(srcContact.GivenPronunciation))
			{
				destContact.GivenPronunciation = srcContact.GivenPronunciation;
			}
			if (!String.IsNullOrEmpty(srcContact.MiddlePronunciation))
			{
				destContact.MiddlePronunciation = srcContact.MiddlePronunciation;
			}

			if (!String.IsNullOrEmpty(srcContact.MiddleName))
			{
				destContact.MiddleName = srcContact.MiddleName;
			}

			if (!String.IsNullOrEmpty(srcContact.RingTone))
			{
				destContact.RingTone = srcContact.RingTone;
			}

			if (!String.IsNullOrEmpty(srcContact.Suffix))
			{
				destContact.Suffix = srcContact.Suffix;
			}

			if (!String.IsNullOrEmpty(srcContact.Prefix))
			{
				destContact.Prefix = srcContact.Prefix;
			}
		}
		/// <summary>
		/// Compares ignoring case under the current culture; an empty list gives false.
		/// </summary>
		bool PropExists(IContactStringPropertyList list, string value)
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
		/// Hands back through prop the entry it examined, or null when the list is empty. MergeNote
		/// and MergeNickName append text to a non-null prop when the result is false.
		/// </summary>
		bool FindProp(IContactStringPropertyList list, string note, out IContactStringProperty prop)
		{
			prop = null;
			foreach (IContactStringProperty item in list)
			{
				string dnote = item.Value;
				prop = item;
				return !string.IsNullOrEmpty(dnote) && dnote.EndsWith(note);
			}
			return false;
		}
		/// <summary>
		/// Source entries that are deleted or empty are skipped.
		/// </summary>
		void MergeNickName(IContact srcContact, IContact destContact)
		{
			foreach (IContactStringProperty prop in srcContact.NickNames)
			{
				if (prop.ItemState != DataItemState.Deleted &&
					!string.IsNullOrEmpty(prop.Value))
				{
					// destCapacitabibities is read here; it is assigned from the destination
					// contact manager at the start of TransferContacts.
					if ((destCapacitabibities & ContactCapacitabilities.MultipleNickName) == ContactCapacitabilities.MultipleNickName)
					{
						// When multiple nicknames are supported, a value is added unless an equal
						// one, ignoring case, already exists.
						if (!PropExists(destContact.NickNames, prop.Value))
						{
							destContact.NickNames.Add(prop.Value);
						}
					}
					else
					{
						// When only one nickname is allowed, the source value is appended on a new
						// line to the entry FindProp hands back, or added when the destination has
						// none.
						IContactStringProperty noteProp;
						if (!FindProp(destContact.NickNames, prop.Value, out noteProp))
						{
							if (noteProp != null)
							{
								noteProp.BeginEdit();
								noteProp.Value += Environment.NewLine + prop.Value;
								noteProp.EndEdit();
							}
							else
							{
								destContact.NickNames.Add(prop.Value);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// The Picture string is overwritten whenever the source has one. PictureData is copied
		/// only when the destination has no image data, so an existing photo is kept.
		/// </summary>
		void MergePicture(IContact srcContact, IContact destContact)
		{
			if (!string.IsNullOrEmpty(srcContact.Picture))
			{
				destContact.Picture = srcContact.Picture;
			}
			if (srcContact.PictureData != null &&
				srcContact.PictureData.Length > 0)
			{
				if (destContact.PictureData == null ||
					destContact.PictureData.Length == 0)
				{
					destContact.PictureData = srcContact.PictureData;
				}
			}
		}
		/// <summary>
		/// Numbers are compared after removing spaces and hyphens, so "555 01-00" and "5550100"
		/// match. A match only updates the destination label, and only if it differs. An unmatched
		/// number is added with its original, unstripped value. Deleted or empty source entries are
		/// skipped.
		/// </summary>
		void MergePhoneNumber(IContact srcContact, IContact destContact)
		{
			foreach (IContactNormalProperty prop in srcContact.PhoneNumbers)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					bool labelMatched = false;
					// Source labels are ids or names on the source device; ConvertLabel maps them
					// to the destination's form so that equal labels compare equal.
					string dLabel = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.PhoneNormalLabel);

					if (!string.IsNullOrEmpty(prop.Value))
					{
						string phoneNumber = Regex.Replace(prop.Value, "[ -]", string.Empty);
						foreach (IContactNormalProperty item in destContact.PhoneNumbers)
						{
							string dnumber = string.IsNullOrEmpty(item.Value) ? string.Empty : Regex.Replace(item.Value, "[ -]", string.Empty);

							if (Global.SameText(phoneNumber, dnumber))
							{
								labelMatched = true;
								if (!Global.SameText(dLabel, item.Name))
								{
									item.BeginEdit();
									item.Name = dLabel;
									item.EndEdit();
								}
								break;
							}
						}
						if (!labelMatched)
						{
							destContact.PhoneNumbers.Add(dLabel, prop.Value);
						}
					}
				}
			}
		}
		/// <summary>
		/// Same rules as MergePhoneNumber, applied to SIP entries with the SIP label type.
		/// </summary>
		void MergeSip(IContact srcContact, IContact destContact)
		{
			foreach (IContactNormalProperty prop in srcContact.Sips)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					bool labelMatched = false;
					string dLabel = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.SIPNormalLabel);

					if (!string.IsNullOrEmpty(prop.Value))
					{
						string phoneNumber = Regex.Replace(prop.Value, "[ -]", string.Empty);
						foreach (IContactNormalProperty item in destContact.Sips)
						{
							string dnumber = string.IsNullOrEmpty(item.Value) ? string.Empty : Regex.Replace(item.Value, "[ -]", string.Empty);

							if (Global.SameText(phoneNumber, dnumber))
							{
								labelMatched = true;
								if (!Global.SameText(dLabel, item.Name))
								{
									item.BeginEdit();
									item.Name = dLabel;
									item.EndEdit();
								}
								break;
							}
						}
						if (!labelMatched)
						{
							destContact.Sips.Add(dLabel, prop.Value);
						}
					}
				}
			}
		}
		/// <summary>
		/// Emails match on the whole value through Global.SameText, with no stripping. A matching
		/// entry gets the converted label; an unmatched one is added.
		/// </summary>
		void MergeEmail(IContact srcContact, IContact destContact)
		{

			foreach (IContactNormalProperty prop in srcContact.Emails)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					bool labelMatched = false;
					string dLabel = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.EmailLabel);
					if (!string.IsNullOrEmpty(prop.Value))
					{
						foreach (IContactNormalProperty item in destContact.Emails)
						{
							if (Global.SameText(prop.Value, item.Value))
							{
								labelMatched = true;
								if (!Global.SameText(dLabel, item.Name))
								{
									item.BeginEdit();
									item.Name = dLabel;
									item.EndEdit();
								}
								break;
							}
						}
						if (!labelMatched)
						{
							destContact.Emails.Add(dLabel, prop.Value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same matching as MergeEmail, applied to instant-messaging addresses.
		/// </summary>
		void MergeIM(IContact srcContact, IContact destContact)
		{

			foreach (IContactIMProperty prop in srcContact.IMAddresses)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					bool labelMatched = false;
					string dLabel = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.IMNormalLabel);
					if (!string.IsNullOrEmpty(prop.Value))
					{
						foreach (IContactNormalProperty item in destContact.IMAddresses)
						{
							if (Global.SameText(prop.Value, item.Value))
							{
								labelMatched = true;
								if (!Global.SameText(dLabel, item.Name))
								{
									item.BeginEdit();
									item.Name = dLabel;
									item.EndEdit();
								}
								break;
							}
						}
						if (!labelMatched)
						{
							destContact.IMAddresses.Add(dLabel, prop.Value);
						}
					}
				}
			}

		}

		/// <summary>
		/// A date matches only on the same calendar day, ignoring the time of day. It also needs
		/// the converted label to equal the destination label, or both sides to resolve to the same
		/// custom label name.
		/// </summary>
		void MergeDate(IContact srcContact, IContact destContact)
		{
			string customlabel;
			foreach (IContactDateProperty prop in srcContact.Dates)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{

					bool labelMatched = false;

					string dLabel = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.DateLabel, out customlabel);
					foreach (IContactDateProperty item in destContact.Dates)
					{
						string dname, dCustomlabel;
						// Resolves the destination entry's label to its custom label name, so a
						// label stored as an id on one side and as a name on the other can still
						// match.
						GetContactPropertyType(item.Name, this.destDevice, PropertyLabelType.DateLabel, out dname, out dCustomlabel);
						if (prop.Value.Date == item.Value.Date)
						{
							if (Global.SameText(dLabel, item.Name) || string.Equals(customlabel, dCustomlabel, StringComparison.CurrentCultureIgnoreCase))
							{
								labelMatched = true;
								if (!Global.SameText(dLabel, item.Name))
								{
									item.BeginEdit();
									item.Name = dLabel;
									item.EndEdit();
								}
								break;
							}
						}
					}
					if (!labelMatched)
					{
						destContact.Dates.Add(dLabel, prop.Value);
					}
				}
			}
		}
		/// <summary>
		/// An address matches when the street agrees under Global.SameTextStart and the city,
		/// province, country, postal code and PO box agree under Global.SameText. A match gets the
		/// converted label; otherwise a new address row is filled from the source.
		/// </summary>
		void MergeAddress(IContact srcContact, IContact destContact)
		{
			foreach (IAddressProperty prop in srcContact.Addresses)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					bool labelMatched = false;
					string dLabel = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.AddressLabel);


					foreach (IAddressProperty item in destContact.Addresses)
					{
						if (Global.SameTextStart(prop.Street, item.Street) &&
							Global.SameText(prop.City, item.City) &&
							Global.SameText(prop.Province, item.Province) &&
							Global.SameText(prop.Country, item.Country) &&
							Global.SameText(prop.PostalCode, item.PostalCode) &&
							Global.SameText(prop.POBox, item.POBox))
						{
							labelMatched = true;
							if (!Global.SameText(dLabel, item.Name))
							{
								item.BeginEdit();
								item.Name = dLabel;
								item.EndEdit();
							}
							break;
						}

					}
					if (!labelMatched)
					{
						IAddressProperty newRow = destContact.Addresses.Add(dLabel);
						newRow.Address = prop.Address;
						newRow.Country = prop.Country;
						newRow.Province = prop.Province;
						newRow.City = prop.City;
						newRow.Street = prop.Street;

						newRow.PostalCode = prop.PostalCode;
						newRow.POBox = prop.POBox;
					}
				}
			}

		}
		/// <summary>
		/// An organization matches only when company, title, department, job and office location
		/// all agree. Unmatched ones are added with those fields copied.
		/// </summary>
		void MergeOrganization(IContact srcContact, IContact destContact)
		{
			foreach (IOrganizationProperty prop in srcContact.Organizations)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					bool labelMatched = false;
					string dLabel = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.OrganizationLabel);


					foreach (IOrganizationProperty item in destContact.Organizations)
					{
						if (Global.SameText(prop.Company, item.Company) &&
							Global.SameText(prop.Title, item.Title) &&
							Global.SameText(prop.Department, item.Department) &&
							Global.SameText(prop.Job, item.Job) &&
							Global.SameText(prop.OfficeLocation, item.OfficeLocation))
						{
							labelMatched = true;
							if (!Global.SameText(dLabel, item.Name))
							{
								item.BeginEdit();
								item.Name = dLabel;
								item.EndEdit();
							}
							break;
						}

					}
					if (!labelMatched)
					{
						IOrganizationProperty newRow = destContact.Organizations.Add(dLabel, prop.Company, prop.Title);
						newRow.Department = prop.Department;
						newRow.Job = prop.Job;
						newRow.OfficeLocation = prop.OfficeLocation;
					}
				}
			}


		}
		/// <summary>
		/// Same matching as MergeEmail, applied to website URLs.
		/// </summary>
		void MergeWebSite(IContact srcContact, IContact destContact)
		{
			foreach (IContactNormalProperty prop in srcContact.Websites)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					bool labelMatched = false;
					string dLabel = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.URLNormalLabel);
					if (!string.IsNullOrEmpty(prop.Value))
					{
						foreach (IContactNormalProperty item in destContact.Websites)
						{
							if (Global.SameText(prop.Value, item.Value))
							{
								labelMatched = true;
								if (!Global.SameText(dLabel, item.Name))
								{
									item.BeginEdit();
									item.Name = dLabel;
									item.EndEdit();
								}
								break;
							}
						}
						if (!labelMatched)
						{
							destContact.Websites.Add(dLabel, prop.Value);
						}
					}
				}
			}
		}
		/// <summary>
		/// Mirrors MergeNickName. With multiple notes supported, a note is added unless an equal
		/// one exists. Otherwise the source text is appended on a new line to the existing note, or
		/// added when there is none.
		/// </summary>
		void MergeNote(IContact srcContact, IContact destContact)
		{
			foreach (IContactStringProperty prop in srcContact.Notes)
			{
				if (prop.ItemState != DataItemState.Deleted &&
					!string.IsNullOrEmpty(prop.Value))
				{
					if ((destCapacitabibities & ContactCapacitabilities.MultipleNote) == ContactCapacitabilities.MultipleNote)
					{
						if (!PropExists(destContact.Notes, prop.Value))
						{
							destContact.Notes.Add(prop.Value);
						}
					}
					else
					{
						IContactStringProperty noteProp;
						if (!FindProp(destContact.Notes, prop.Value, out noteProp))
						{
							if (noteProp != null)
							{
								noteProp.BeginEdit();
								noteProp.Value += Environment.NewLine + prop.Value;
								noteProp.EndEdit();
							}
							else
							{
								destContact.Notes.Add(prop.Value);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds group ids to the destination contact, never adding the same id twice. A contact
		/// with groups is matched to destination groups by name, and in ConnectedNormal mode also
		/// by account name. A contact without groups from a non-local account goes to the special
		/// groups CreateSpecialGroupOnDestDevice made, looked up under the default account.
		/// </summary>
		void ProcessContactGroup(IContact sContact, IContact targetContact)
		{
			if (sContact.Groups.Count != 0)
			{
				if (this.destDevice.Connection.Mode == DeviceConnectionMode.ConnectedNormal)
				{
					foreach (IContactGroupProperty prop in sContact.Groups)
					{
						// FindDestGroup needs both the group name and the contact's account name
						// to match, so a contact with no account name gets no group here.
						IContactGroup tGroup = FindDestGroup(sContact.AccountName, prop.Name);
						if (tGroup != null)
						{
							int tGroupID = tGroup.Id;
							if (!targetContact.Groups.Contains(tGroupID))
							{
								targetContact.Groups.Add(tGroupID);
							}
						}
					}
				}
				else
				{
					foreach (IContactGroupProperty prop in sContact.Groups)
					{
						foreach (IContactGroup tGroup in this.destDevice.ContactManager.Groups)
						{
							if (this.IsContactBelongsToGroup(sContact, prop, tGroup))
							{
								int tGroupID = tGroup.Id;
								if (!targetContact.Groups.Contains(tGroupID))
								{
									targetContact.Groups.Add(tGroupID);
								}
							}
						}
					}
				}
			}
			else
			{
				if (this.GetSourceAccountType(sContact.AccountName) != AccountKind.Local)
				{
					// If the account has groups that hold contacts, the ungrouped contact goes to
					// "Ungrouped" joined with its account type; for example, type "work" gives
					// "Ungrouped_work". If it has none, the contact goes to a group named after
					// the account type itself. When that group is missing, the contact stays
					// ungrouped.
					if (this.IsAnyAccountGroupContainsContacts(sContact.AccountName))
					{
						int indexUngrouped = -1;
						string groupName = "Ungrouped";
						if (!string.IsNullOrEmpty(sContact.AccountType))
						{
							groupName = this.GroupNameConcatAccount(groupName, sContact.AccountName, sContact.AccountType);
							indexUngrouped = this.GetGroupIDByName(groupName, this.defaultAccountName);
							if (indexUngrouped > -1 && !targetContact.Groups.Contains(indexUngrouped))
							{
								targetContact.Groups.Add(indexUngrouped);
								return;
							}
						}
					}
					else
					{
						int indexUngrouped = this.GetGroupIDByName(sContact.AccountType, this.defaultAccountName);
						if (indexUngrouped > -1 && !targetContact.Groups.Contains(indexUngrouped))
						{
							targetContact.Groups.Add(indexUngrouped);
						}
					}
				}
			}
		}

		/// <summary>
		/// Considers only destination groups owned by the default account. A match is one of three
		/// cases: the same name, for a contact from a local account; the source group's name found
		/// by its id; or that name joined with the contact's account type. For example, "Family"
		/// from account type "work" matches "Family_work".
		/// </summary>
		bool IsContactBelongsToGroup(IContact sourceContact, IContactGroupProperty contactGroup, IContactGroup targetGroup)
		{
			if (Global.SameText(targetGroup.AccountName, this.defaultAccountName))
			{
				if (this.GetSourceAccountType(sourceContact.AccountName) == AccountKind.Local && Global.SameText(contactGroup.Name, targetGroup.Name))
				{
					return true;
				}
				string groupName = this.GetGroupNameById(this.sourceDevice, contactGroup.GroupId);
				if (Global.SameText(groupName, targetGroup.Name))
				{
					return true;
				}
				groupName = this.GroupNameConcatAccount(groupName, sourceContact.AccountName, sourceContact.AccountType);
				if (Global.SameText(groupName, targetGroup.Name))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns -1 when no destination group has both the name and the account name.
		/// </summary>
		int GetGroupIDByName(string groupName, string accountName)
		{
			foreach (IContactGroup tGroup in this.destDevice.ContactManager.Groups)
			{
				if (Global.SameText(tGroup.Name, groupName) && Global.SameText(tGroup.AccountName, accountName))
				{
					return tGroup.Id;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns an empty string when no group on the device has that id.
		/// </summary>
		string GetGroupNameById(IMobileDevice device, int groupId)
		{
			foreach (IContactGroup tGroup in device.ContactManager.Groups)
			{
				if (tGroup.Id == groupId)
				{
					return tGroup.Name;
				}
			}
			return String.Empty;
		}
		#endregion


		/// <summary>
		/// Each source entry is added with its label converted to the destination's form.
		/// </summary>
		private void TransferRowToSip(IContactNormalPropertyList sSips, IContact tContact)
		{
			foreach (IContactNormalProperty prop in sSips)
			{
				String labelName = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.SIPNormalLabel);
				tContact.Sips.Add(labelName, prop.Value);
			}
		}
		/// <summary>
		/// When the source street is empty, the full address text is used as the street.
		/// </summary>
		private void TransferRowToAddress(IContactAddressPropertyList sAddresses, IContact tContact)
		{
			foreach (IAddressProperty prop in sAddresses)
			{
				String labelName = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.AddressLabel);
				IAddressProperty addProp = tContact.Addresses.Add(labelName);
				addProp.City = prop.City;
				addProp.Country = prop.Country;
				addProp.POBox = prop.POBox;
				addProp.PostalCode = prop.PostalCode;
				addProp.Province = prop.Province;
				addProp.ExtendedData = prop.ExtendedData;
				addProp.Address = prop.Address;
				addProp.Street = String.IsNullOrEmpty(prop.Street) ? prop.Address : prop.Street;
			}
		}
		/// <summary>
		/// Deleted entries are skipped, and the Primary flag is carried over.
		/// </summary>
		private void TransferRowToPhoneNumbers(IContactNormalPropertyList sPhones, IContact tContact)
		{
			foreach (IContactNormalProperty prop in sPhones)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					String labelName = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.PhoneNormalLabel);

					IContactNormalProperty tPhone = tContact.PhoneNumbers.Add(labelName, prop.Value);
					tPhone.Primary = prop.Primary;
				}
			}
		}
		/// <summary>
		/// Deleted entries are skipped. Besides company and title, the symbol, job, pronunciation,
		/// department and office location are copied.
		/// </summary>
		private void TransferRowToOrg(IContactOrganizationPropertyList sOrgs, IContact tContact)
		{
			foreach (IOrganizationProperty prop in sOrgs)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					String labelName = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.OrganizationLabel);
					IOrganizationProperty tOrg = tContact.Organizations.Add(labelName, prop.Company, prop.Title);
					tOrg.Symbol = prop.Symbol;
					tOrg.Job = prop.Job;
					tOrg.Title = prop.Title;
					tOrg.CompanyPronunciation = prop.CompanyPronunciation;
					tOrg.Department = prop.Department;
					tOrg.OfficeLocation = prop.OfficeLocation;
				}
			}
		}
		/// <summary>
		/// Deleted entries are skipped, and the service provider is copied with each address.
		/// </summary>
		private void TransferRowToIM(IContactIMPropertyList sIMs, IContact tContact)
		{
			foreach (IContactIMProperty prop in sIMs)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					String labelName = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.IMNormalLabel);
					IContactIMProperty tIM = tContact.IMAddresses.Add(labelName, prop.Value);
					tIM.ServiceProvider = prop.ServiceProvider;
				}
			}
		}
		private void TransferRowToEmails(IContactNormalPropertyList sEmails, IContact tContact)
		{
			foreach (IContactNormalProperty prop in sEmails)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					String labelName = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.EmailLabel);
					IContactNormalProperty tEmail = tContact.Emails.Add(labelName, prop.Value);
					tEmail.Primary = prop.Primary;
				}
			}
		}
		private void TransferRowToWeb(IContactNormalPropertyList sWebSites, IContact tContact)
		{
			foreach (IContactNormalProperty prop in sWebSites)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					String labelName = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.URLNormalLabel);
					tContact.Websites.Add(labelName, prop.Value);
				}
			}
		}
		/// <summary>
		/// Values pass through Convert.ToDateTime before being added under the converted label.
		/// </summary>
		private void TransferRowToDate(IContactDatePropertyList sDates, IContact tContact)
		{
			foreach (IContactDateProperty prop in sDates)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					string labelName = ConvertLabel(sourceDevice, prop.Name, destDevice, PropertyLabelType.DateLabel);
					tContact.Dates.Add(labelName, Convert.ToDateTime(prop.Value));
				}
			}
		}

		/// <summary>
		/// Nicknames, like the notes below, carry no label and are copied as they are, except
		/// deleted ones.
		/// </summary>
		private void TransferRowToNickName(IContactStringPropertyList sNicks, IContact tContact)
		{
			foreach (IContactStringProperty prop in sNicks)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					tContact.NickNames.Add(prop.Value);
				}
			}
		}
		private void TransferRowToNote(IContactStringPropertyList sNotes, IContact tContact)
		{
			foreach (IContactStringProperty prop in sNotes)
			{
				if (prop.ItemState != DataItemState.Deleted)
				{
					tContact.Notes.Add(prop.Value);
				}
			}
		}
		/// <summary>
		/// A new contact joins the default destination account when one was chosen, otherwise it
		/// keeps the source account. The remaining scalar fields are copied as they are, empty
		/// values included, unlike MergeName.
		/// </summary>
		private void TransferRowToContact(IContact sContact, IContact dContact)
		{
			if (!string.IsNullOrEmpty(this.defaultAccountName))
			{
				dContact.AccountName = this.defaultAccountName;
				dContact.AccountType = this.defaultAccountType;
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
		/// Returns the value unchanged when it names no label known on the source device; otherwise
		/// it looks up the equivalent label on the destination. For example, a source value "3" is
		/// parsed as an id, its label is found, and that label's Name and LabelName are matched
		/// against the destination labels.
		/// </summary>
		private string ConvertLabel(IMobileDevice sourceDevice, string value, IMobileDevice destDevice, PropertyLabelType labelType)
		{
			String customlabel;
			String name;
			if (GetContactPropertyType(value, this.sourceDevice, labelType, out name, out customlabel))
			{
				return GetContactLabelTypeID(name, customlabel, this.destDevice, labelType);
			}
			else
			{
				return value;
			}
		}
		/// <summary>
		/// Works like the other overload but also hands back the source label's LabelName, which
		/// MergeDate compares with destination custom labels. It is empty when no source label
		/// matched.
		/// </summary>
		private string ConvertLabel(IMobileDevice sourceDevice, string value, IMobileDevice destDevice, PropertyLabelType labelType, out string labelName)
		{
			String name;
			if (GetContactPropertyType(value, this.sourceDevice, labelType, out name, out labelName))
			{
				return GetContactLabelTypeID(name, labelName, this.destDevice, labelType);
			}
			else
			{
				return value;
			}
		}
		/// <summary>
		/// A numeric value is searched as a label id and any other value as a label string. When
		/// nothing is found, both outputs are empty and the result is false.
		/// </summary>
		private bool GetContactPropertyType(string value, IMobileDevice device, PropertyLabelType labelType, out string name, out string labelName)
		{
			int sid;
			if (Int32.TryParse(value, out sid))
			{
				IContactPropertyLabel lable = device.ContactManager.Labels.Find(sid, labelType);
				if (lable != null)
				{
					name = lable.Name;
					labelName = lable.LabelName;
					return true;
				}
			}
			else
			{
				IContactPropertyLabel lable = device.ContactManager.Labels.Find(value, labelType);
				if (lable != null)
				{
					name = lable.Name;
					labelName = lable.LabelName;
					return true;
				}
			}
			name = string.Empty;
			labelName = string.Empty;
			return false;
		}
		/// <summary>
		/// Searches the destination labels of the given type for one whose LabelName or Name equals
		/// the source's, ignoring case. A custom label returns its id as text. A built-in label
		/// returns its LabelName only when that differs from its Name; otherwise the search
		/// continues. With no hit, the source LabelName is returned, or the Name when LabelName is
		/// empty.
		/// </summary>
		private string GetContactLabelTypeID(string name, string labelName, IMobileDevice device, PropertyLabelType labelType)
		{
			IContactPropertyLabel[] cLabels = device.ContactManager.Labels.GetLabels(labelType);
			if (cLabels != null)
			{
				foreach (IContactPropertyLabel lable in cLabels)
				{
					if (String.Compare(lable.LabelName, labelName, true) == 0 ||
						String.Compare(lable.Name, name, true) == 0)
					{
						if (lable.Kind == PropertyLabelKind.Custom)
						{
							return lable.Id.ToString();
						}
						else
						{
							if (!string.Equals(lable.Name, lable.LabelName))
							{
								return lable.LabelName;
							}
						}
					}
				}
			}

			if (string.IsNullOrEmpty(labelName))
			{
				return name;
			}
			return labelName;
		}

		#region Contact Groups

		/// <summary>
		/// Runs only when both devices report AssignGroups. In ConnectedNormal mode, missing groups
		/// are created with the source group's own account. Otherwise groups either take the
		/// Android path or are created under the default account. Groups are matched by name alone
		/// here, so an existing group of that name on any account blocks creation.
		/// </summary>
		void TransferContactGroups()
		{
			IContactManager destContactManager = this.destDevice.ContactManager;
			IContactManager sourceContactManager = this.sourceDevice.ContactManager;

			IContactGroupList dGroups = destContactManager.Groups;
			IContactGroupList sGroups = sourceContactManager.Groups;

			if ((sourceContactManager.Capacitabibities & ContactCapacitabilities.AssignGroups) == ContactCapacitabilities.AssignGroups
				&& (destContactManager.Capacitabibities & ContactCapacitabilities.AssignGroups) == ContactCapacitabilities.AssignGroups)
			{
				if (this.destDevice.Connection.Mode == DeviceConnectionMode.ConnectedNormal)
				{
					foreach (IContactGroup tGroup in sGroups)
					{
						if (this.IsCancelled)
						{
							return;
						}

						IContactGroup destGroup = dGroups.Find(tGroup.Name);
						if (destGroup == null)
						{
							IContactGroup gNew = destContactManager.Groups.Add(tGroup.Name);
							gNew.AccountName = tGroup.AccountName;
							gNew.AccountType = tGroup.AccountType;
						}
					}

					this.curTask = destContactManager.Groups.Save(null);
					if (this.curTask != null)
					{
						this.curTask.WaitDone();
						this.curTask = null;
					}
				}
				else
				{
					// An Android source with an iOS or Android destination takes the path that
					// also builds the special "Ungrouped" and account-type groups that
					// ProcessContactGroup later assigns.
					if ((this.sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.Anroid &&
						 this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS) ||
						(this.sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.Anroid &&
						 this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.Anroid))
					{
						this.TransferAndroidOrIOSGroupToOther();
					}
					else
					{
						// Nothing is added or saved when the source has no groups.
						if (sGroups != null && sGroups.Count > 0)
						{
							foreach (IContactGroup tGroup in sGroups)
							{
								if (this.IsCancelled)
								{
									return;
								}

								IContactGroup destGroup = dGroups.Find(tGroup.Name);
								if (destGroup == null)
								{
									IContactGroup gNew = destContactManager.Groups.Add(tGroup.Name);
									gNew.AccountName = this.defaultAccountName;
									gNew.AccountType = this.defaultAccountType;
								}
							}

							this.curTask = destContactManager.Groups.Save(null);
							if (this.curTask != null)
							{
								this.curTask.WaitDone();
								this.curTask = null;
							}
						}
					}
				}
			}
		}
		#region TransferContactGroups
		/// <summary>
		/// Returns accountType when groupName is empty. Otherwise it appends "_" and the type
		/// unless the name already ends with it, ignoring case. For example, "Friends" with type
		/// "work" gives "Friends_work", and "Friends_work" stays as it is. A null or empty type
		/// leaves the name unchanged.
		/// </summary>
		string GroupNameConcatAccount(string groupName, string accountName, string accountType)
		{
			if (string.IsNullOrEmpty(groupName))
			{
				return accountType;
			}
			if (!string.IsNullOrEmpty(accountType) && !groupName.EndsWith("_" + accountType, StringComparison.CurrentCultureIgnoreCase))
			{
				return groupName = groupName + "_" + accountType;
			}
			return groupName;
		}
		/// <summary>
		/// Unknown or empty names give default(AccountKind). It reads dictSourceAccounts, so
		/// InitSourceAccounts must have run first.
		/// </summary>
		AccountKind GetSourceAccountType(string accountName)
		{
			if (string.IsNullOrEmpty(accountName))
			{
				return default(AccountKind);
			}
			IContactAccount account;
			if (this.dictSourceAccounts.TryGetValue(accountName, out account))
			{
				return account.Kind;
			}
			return default(AccountKind);
		}
		/// <summary>
		/// An empty account name never matches, so the result is then null.
		/// </summary>
		IContactGroup FindDestGroup(string accountName, string groupName)
		{
			foreach (IContactGroup destGroup in this.destDevice.ContactManager.Groups)
			{
				if (Global.SameText(groupName, destGroup.Name) &&
					!string.IsNullOrEmpty(accountName) &&
					Global.SameText(destGroup.AccountName, accountName))
				{
					return destGroup;
				}
			}
			return null;
		}
		/// <summary>
		/// Creates the special groups first, then one destination group for each source group with
		/// at least one contact. The group name is joined with the account type unless the source
		/// account is local. Empty source groups are not copied. All new groups go under the
		/// default account and are saved in one call.
		/// </summary>
		private void TransferAndroidOrIOSGroupToOther()
		{
			this.CreateSpecialGroupOnDestDevice();
			foreach (IContactGroup sGroup in this.sourceDevice.ContactManager.Groups)
			{
				if (this.IsSourceGroupContainsContact(sGroup.Id))
				{

					string newGroupName = sGroup.Name;
					if (this.GetSourceAccountType(sGroup.AccountName) != AccountKind.Local)
					{
						newGroupName = this.GroupNameConcatAccount(newGroupName, sGroup.AccountName, sGroup.AccountType);
					}
					this.AddNewGroup(newGroupName);
				}
			}

			// The save is waited on only when no contact transaction is open.
			this.curTask = this.destDevice.ContactManager.Groups.Save(null);
			if (!this.inTransaction && this.curTask != null)
			{
				this.curTask.WaitDone();
			}
			this.curTask = null;
		}
		/// <summary>
		/// Adds the group under the default account only if no group of that name already exists
		/// for that account.
		/// </summary>
		private void AddNewGroup(string newGroupName)
		{
			if (this.FindDestGroup(this.defaultAccountName, newGroupName) == null)
			{
				IContactGroup g = this.destDevice.ContactManager.Groups.Add(newGroupName);
				g.AccountName = this.defaultAccountName;
				g.AccountType = this.defaultAccountType;
			}
		}
		/// <summary>
		/// Handles each source account that has contacts and is not local. If some of its groups
		/// hold contacts and some of its contacts have no group, an "Ungrouped" group joined with
		/// its type is made. If none of its groups holds contacts, a group named after its type is
		/// made. These are the names ProcessContactGroup assigns to contacts without groups.
		/// </summary>
		private void CreateSpecialGroupOnDestDevice()
		{
			foreach (IContactAccount account in this.sourceDevice.ContactManager.Accounts)
			{
				if (this.IsSourceAccountContainsContact(account.Name))
				{
					if (this.IsAnyAccountGroupContainsContacts(account.Name))
					{
						if (IsAccountContainsUngroupedContact(account) && account.Kind != AccountKind.Local)
						{
							string groupName = "Ungrouped";
							groupName = GroupNameConcatAccount(groupName, account.Name, account.Type);
							AddNewGroup(groupName);
						}
					}
					else
					{
						if (account.Kind != AccountKind.Local)
						{
							AddNewGroup(account.Type);
						}
					}
				}
			}
		}
		/// <summary>
		/// True if any source contact whose account name matches has no groups.
		/// </summary>
		private bool IsAccountContainsUngroupedContact(IContactAccount account)
		{
			foreach (IContact contact in sourceDevice.ContactManager.Contacts)
			{
				if (Global.SameText(contact.AccountName, account.Name) && contact.Groups.Count == 0)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// True when any source group belongs to the account, compared by name.
		/// </summary>
		bool IsSourceAccountContainsGroup(IContactAccount account)
		{
			foreach (IContactGroup tGroup in this.sourceDevice.ContactManager.Groups)
			{
				if (Global.SameText(tGroup.AccountName, account.Name))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The result is cached per account name for the life of this object, and a null name
		/// returns false without caching. A miss scans the source groups, testing each candidate
		/// with the cached IsSourceGroupContainsContact.
		/// </summary>
		bool IsAnyAccountGroupContainsContacts(string accountName)
		{
			if (accountName == null)
			{
				return false;
			}
			if (this.dictAccountGroups == null)
			{
				this.dictAccountGroups = new Dictionary<string, bool>();
			}

			if (this.dictAccountGroups.ContainsKey(accountName))
			{
				return this.dictAccountGroups[accountName];
			}
			foreach (IContactGroup tGroup in sourceDevice.ContactManager.Groups)
			{
				if (!string.IsNullOrEmpty(accountName) &&
					Global.SameText(tGroup.AccountName, accountName) &&
					this.IsSourceGroupContainsContact(tGroup.Id))
				{
					this.dictAccountGroups.Add(accountName, true);
					return true;
				}
			}
			this.dictAccountGroups.Add(accountName, false);
			return false;
		}

		/// <summary>
		/// Cached per account name; true when any source contact has that account name, and an
		/// empty name is cached as false.
		/// </summary>
		bool IsSourceAccountContainsContact(string accountName)
		{
			if (this.dictAccountContacts == null)
			{
				this.dictAccountContacts = new Dictionary<string, bool>();
			}

			if (this.dictAccountContacts.ContainsKey(accountName))
			{
				return this.dictAccountContacts[accountName];
			}
			foreach (IContact contact in this.sourceDevice.ContactManager.Contacts)
			{
				if (!string.IsNullOrEmpty(accountName) && Global.SameText(contact.AccountName, accountName))
				{
					this.dictAccountContacts.Add(accountName, true);
					return true;
				}
			}
			this.dictAccountContacts.Add(accountName, false);
			return false;
		}

		/// <summary>
		/// Cached per group id; true when any source contact lists that id.
		/// </summary>
		bool IsSourceGroupContainsContact(int groupID)
		{
			if (this.dictGroupIDContacts == null)
			{
				this.dictGroupIDContacts = new Dictionary<int, bool>();
			}
			if (this.dictGroupIDContacts.ContainsKey(groupID))
			{
				return this.dictGroupIDContacts[groupID];
			}
			foreach (IContact contact in this.sourceDevice.ContactManager.Contacts)
			{
				if (contact.Groups.Contains(groupID))
				{
					this.dictGroupIDContacts.Add(groupID, true);
					return true;
				}
			}
			this.dictGroupIDContacts.Add(groupID, false);
			return false;
		}
		/// <summary>
		/// These caches are created when first needed and are never cleared, so they reflect the
		/// source data as first read.
		/// </summary>
		private Dictionary<string, bool> dictAccountContacts;
		private Dictionary<int, bool> dictGroupIDContacts;
		private Dictionary<string, bool> dictAccountGroups;
		#endregion

		#endregion
		#region FindSameContacts
		/// <summary>
		/// Runs of spaces are removed from every name part before an ordinal comparison. Names
		/// match on equal full names, on equal given, middle and family parts in the same or
		/// swapped order, or on equal concatenations in either order. For example, given "Wei" and
		/// family "Li" matches given "Li" and family "Wei". Two contacts whose name fields are all
		/// empty also match.
		/// </summary>
		bool ContactNameEquals(IContact contact1, IContact contact2)
		{

			bool result = false;
			string sDisConName = Regex.Replace(string.IsNullOrEmpty(contact1.FullName) ? string.Empty : contact1.FullName, " +", "");
			string dDisConName = Regex.Replace(string.IsNullOrEmpty(contact2.FullName) ? string.Empty : contact2.FullName, " +", "");

			string sLastName = Regex.Replace(string.IsNullOrEmpty(contact1.FamilyName) ? string.Empty : contact1.FamilyName, " +", "");
			string dLastName = Regex.Replace(string.IsNullOrEmpty(contact2.FamilyName) ? string.Empty : contact2.FamilyName, " +", "");

			string sMiddleName = Regex.Replace(string.IsNullOrEmpty(contact1.MiddleName) ? string.Empty : contact1.MiddleName, " +", "");
			string dMiddleName = Regex.Replace(string.IsNullOrEmpty(contact2.MiddleName) ? string.Empty : contact2.MiddleName, " +", "");

			string sFirstName = Regex.Replace(string.IsNullOrEmpty(contact1.GivenName) ? string.Empty : contact1.GivenName, " +", "");
			string dFirstName = Regex.Replace(string.IsNullOrEmpty(contact2.GivenName) ? string.Empty : contact2.GivenName, " +", "");

			if (sDisConName == dDisConName)
			{
				result = true;
			}
			else if (sLastName == dLastName &&
				sMiddleName == dMiddleName &&
				sFirstName == dFirstName)
			{
				result = true;
			}
			else if (sLastName == dFirstName &&
				sMiddleName == dMiddleName &&
				sFirstName == dLastName)
			{
				result = true;
			}
			else if (sFirstName + sMiddleName + sLastName ==
				dFirstName + dMiddleName + dLastName)
			{
				result = true;
			}
			else if (sFirstName + sMiddleName + sLastName ==
				dLastName + dMiddleName + dFirstName)
			{
				result = true;
			}
			else if (sLastName + sMiddleName + sFirstName ==
				dLastName + dMiddleName + dFirstName)
			{
				result = true;
			}
			else if (sLastName + sMiddleName + sFirstName ==
				dFirstName + dMiddleName + dLastName)
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// True when both contacts have no numbers, or when any pair matches after stripping spaces
		/// and hyphens. One side empty and the other not gives false.
		/// </summary>
		bool IsSameNumbers(IContact sContact, IContact destContact)
		{
			if (sContact.PhoneNumbers.Count == 0 && destContact.PhoneNumbers.Count == 0)
			{
				return true;
			}
			foreach (IContactNormalProperty prop in sContact.PhoneNumbers)
			{
				string phoneNumber = string.IsNullOrEmpty(prop.Value) ? string.Empty : Regex.Replace(prop.Value, "[ -]", string.Empty);
				foreach (IContactNormalProperty item in destContact.PhoneNumbers)
				{
					string dnumber = string.IsNullOrEmpty(item.Value) ? string.Empty : Regex.Replace(item.Value, "[ -]", string.Empty);
					if (Global.SameText(phoneNumber, dnumber))
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Same rule as IsSameNumbers, applied to emails without stripping.
		/// </summary>
		bool IsSameEmails(IContact sContact, IContact destContact)
		{
			if (sContact.Emails.Count == 0 && destContact.Emails.Count == 0)
			{
				return true;
			}
			foreach (IContactNormalProperty prop in sContact.Emails)
			{

				foreach (IContactNormalProperty item in destContact.Emails)
				{

					if (Global.SameText(prop.Value, item.Value))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first destination contact whose name matches and that also passes the number
		/// and email tests; otherwise targetContact is null.
		/// </summary>
		bool FindSameContact(IContact sContact, IContactList tContactData, out IContact targetContact)
		{
			foreach (IContact destContact in tContactData)
			{
				bool sameName = ContactNameEquals(sContact, destContact);

				if (sameName)
				{
					bool sameNumber = IsSameNumbers(sContact, destContact);
					bool sameEmails = IsSameEmails(sContact, destContact);

					if (sameName && sameNumber && sameEmails)
					{
						targetContact = destContact;
						return true;
					}
				}
			}
			targetContact = null;
			return false;
		}

		#endregion
	}
}
