/*
 * One conversation, made of a MsgThreadRecord with the id, numbers, snippet, counts and UTC time,
 * plus an SmsItemList of its messages that every constructor creates. A thread is built from a
 * loaded record, from a list of numbers or from one contact number. The contact-based form can
 * also mark the special all-messages thread. AcceptChanges cascades from the thread to its
 * messages. Load and Save only return a DummyAsyncTask.
 */
using System;
using ZALRELIN.Device.BlackBerry;
using ZALRELIN.Device.BlackBerry.Serialization;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;

namespace ZALRELIN.Device.BlackBerry
{
	internal class SmsThread : DataItem<MsgThreadRecord>, ISmsThread
	{
		private SMSManager owner;

		private SmsItemList sms;

		private bool isAllThread;

		internal SMSManager Owner
		{
			get
			{
				return owner;
			}
		}

		public bool isFiltered
		{
			get
			{
				return false;
			}
		}

		public int Id
		{
			get
			{
				return Record.Id;
			}
			internal set
			{
				Record.Id = value;
			}
		}

		public int MessageCount
		{
			get
			{
				return Record.MessageCount;
			}
			set
			{
				Record.MessageCount = value;
			}
		}

		public int UnReadCount
		{
			get
			{
				return Record.UnReadCount;
			}
			set
			{
				Record.UnReadCount = value;
			}
		}

		public string Snippet
		{
			get
			{
				return Record.Snippet;
			}
			set
			{
				Record.Snippet = value;
			}
		}

		public DateTime Time
		{
			get
			{
				return DateTimeUtility.UtcToLocal(Record.Time);
			}
			set
			{
				Record.Time = DateTimeUtility.LocalToUtc(value);
			}
		}

		public bool AllRead
		{
			get
			{
				return Record.AllRead;
			}
			set
			{
				Record.AllRead = value;
			}
		}

		public string[] Numbers
		{
			get
			{
				return Record.Numbers;
			}
		}

		public string DisplayName
		{
			get
			{
				return Record.DisplayName;
			}
		}

		public SmsItemList Items
		{
			get
			{
				return sms;
			}
		}

		ISmsItemList ISmsThread.Items
		{
			get
			{
				return sms;
			}
		}

		IMsgItemList IMsgThread.Items
		{
			get
			{
				return sms;
			}
		}

		public bool IsAllThread
		{
			get
			{
				return isAllThread;
			}
		}

		public SmsContactName[] Names
		{
			get
			{
				return null;
			}
		}

		public SmsChatType ChatType
		{
			get
			{
				// Zero numbers or one number counts as a plain chat, and two or more make a group;
				// Numbers must not be null here.
				if (Numbers.Length <= 1)
				{
					return SmsChatType.None;
				}
				return SmsChatType.Group;
			}
		}

		public string ChatName
		{
			get
			{
				return DisplayName;
			}
		}

		public IMsgNumberList NumberInfos
		{
			get
			{
				return null;
			}
		}

		internal SmsThread(SMSManager owner, MsgThreadRecord msgThread)
		{
			this.owner = owner;
			// Takes the loaded record whole; SmsThreadList.OnLoad attaches the messages
			// afterwards.
			Record = msgThread;
			sms = new SmsItemList(this);
		}

		internal SmsThread(SMSManager owner, int id, string[] numbers, DateTime lastTime)
		{
			this.owner = owner;
			sms = new SmsItemList(this);
			Record.Id = id;
			Record.Numbers = numbers;
			// lastTime is taken as local time and stored as UTC, in the same way as the Time
			// setter.
			Record.Time = DateTimeUtility.LocalToUtc(lastTime);
		}

		/// <summary>
		/// Shorthand for the full constructor with isAllThread set to false.
		/// </summary>
		internal SmsThread(SMSManager owner, int id, string number, int contactId, string name, string content, DateTime time)
			: this(owner, id, number, contactId, name, content, time, false)
		{
		}

		internal SmsThread(SMSManager owner, int id, string number, int contactId, string name, string content, DateTime time, bool isAllThread)
		{
			this.owner = owner;
			this.isAllThread = isAllThread;
			sms = new SmsItemList(this);
			Record.Id = id;
			Record.Snippet = content;
			Record.Time = DateTimeUtility.LocalToUtc(time);
			if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(number))
			{
				IContact contact = owner.Device.ContactManager.Contacts.FindByNumber(number);
				if (contact != null)
				{
					contactId = contact.Id;
					string fullName = contact.FullName;
				}
			}
			// Numbers always gets exactly one entry here, even for an empty number, so ChatType
			// reports a plain chat.
			Record.Numbers = new string[1] { number };
		}

		public override void AcceptChanges()
		{
			// Accepts the thread's own state first, then its message list's.
			base.AcceptChanges();
			Items.AcceptChanges();
		}

		public IAsyncTask Load(SyncCompletedHandler completed, object userState)
		{
			// Loads nothing; it returns a DummyAsyncTask built with false and the caller's handler
			// and state.
			return new DummyAsyncTask(false, completed, userState);
		}

		public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
		{
			return new DummyAsyncTask(false, completed, userState);
		}

		public ISmsItem SendSms(string toNumber, string content, SmsType smsType, SyncCompletedHandler completed, out IAsyncTask task)
		{
			task = null;
			return null;
		}
	}
}
