/*
 * Wraps a ThreadRecord as one conversation, turning each SmsRecord in it into an SmsItem in a
 * per-thread SmsItemList that is then marked loaded. Because the items come with the record, Load
 * only starts an empty task. Counts, snippet, numbers and names are read from the record, and the
 * IMsgThread members derive the chat type and name from them.
 */
using System;
using System.Data.SQLite;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class SmsThread : DataItem<ThreadRecord>, ISmsThread
	{
		#region member field
		private SMSManager owner;
		private SmsItemList items;

		#endregion

		public SmsThread(SMSManager owner, ThreadRecord record)
		{
			this.owner = owner;
			this.Record = record;

			// The list takes its manager from this thread's Owner, so owner must be assigned
			// before this line.
			items = new SmsItemList(this);

			foreach (SmsRecord smsRecord in record.Items)
			{
				SmsItem item = new SmsItem(this, smsRecord);
				items.Add(item);
			}
			items.SyncState = SyncState.LoadCompleted;
		}

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
		{
			// The items were filled in the constructor, so the task reads nothing and only carries
			// the callback.
			AsyncTask task = new AsyncTask(completed, userState);
			task.Start();
			return task;
		}

		public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
		{
			return null;
		}

		public ISmsItem SendSms(string toNumber, string content, SmsType smsType, SyncCompletedHandler completed, out IAsyncTask task)
		{
			throw new NotSupportedException();
		}

		#region Properties

		/// <summary>
		/// Owner of this sms thread
		/// </summary>
		public SMSManager Owner
		{
			get { return owner; }
		}

		#endregion

		#region ISmsThread

		public bool isFiltered
		{
			get { return false; }
		}

		public int MessageCount
		{
			get { return Record.MessageCount; }
		}

		public int UnReadCount
		{
			get { return Record.UnReadCount; }
		}

		public bool AllRead
		{
			// Derived from the record's unread count, not from the items' Read flags.
			get { return UnReadCount == 0; }
		}

		public string Snippet
		{
			get { return Record.Snippet; }
		}

		public DateTime Time
		{
			get { return Record.Time; }
		}

		public string[] Numbers
		{
			get { return Record.Numbers; }
		}

		public string DisplayName
		{
			get { return Record.DisplayName; }
		}

		public SmsContactName[] Names
		{
			get { return Record.NameArray; }
		}

		ISmsItemList ISmsThread.Items
		{
			get { return items; }
		}

		public int Id
		{
			get { return Record.Id; }
		}
		#endregion

		#region IMsgThread

		/// <summary>
		/// 解决互为接口时的歧义问题
		/// </summary>
		public IMsgItemList Items
		{
			get { return items; }
		}

		public SmsChatType ChatType
		{
			get
			{
				// Two or more numbers make a group chat: two numbers give Group, one gives
				// Default.
				return (Numbers.Length > 1) ? SmsChatType.Group : SmsChatType.Default;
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
			// No per-number details are provided for this thread.
			get { return null; }
		}

		#endregion
	}
}
