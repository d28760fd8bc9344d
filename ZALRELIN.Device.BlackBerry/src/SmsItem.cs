/*
 * One text message inside an SmsThread, backed by a MsgItemRecord that holds every stored value.
 * The record keeps times in UTC, and the Time property converts them to and from local time. Each
 * constructor sets the thread link that supplies ThreadId. The record either starts empty, is
 * prefilled for a new outgoing message, or is adopted whole when SmsThreadList loads stored
 * records.
 */
using System;
using ZALRELIN.Device.BlackBerry;
using ZALRELIN.Device.BlackBerry.Serialization;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;

namespace ZALRELIN.Device.BlackBerry
{
	internal class SmsItem : DataItem<MsgItemRecord>, ISmsItem
	{
		private SmsThread thread;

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

		public string Number
		{
			get
			{
				return Record.Number;
			}
			set
			{
				Record.Number = value;
			}
		}

		public string Body
		{
			get
			{
				return Record.Content;
			}
			set
			{
				Record.Content = value;
			}
		}

		public SmsType SmsType
		{
			get
			{
				return Record.SmsType;
			}
			set
			{
				Record.SmsType = value;
			}
		}

		public DateTime Time
		{
			get
			{
				// The record holds UTC, and the getter and setter convert at this boundary, so
				// callers only ever see local time.
				return DateTimeUtility.UtcToLocal(Record.Time);
			}
			set
			{
				Record.Time = DateTimeUtility.LocalToUtc(value);
			}
		}

		public SmsSendState SendState
		{
			get
			{
				return Record.SendState;
			}
			set
			{
				Record.SendState = value;
			}
		}

		public string ContactId
		{
			get
			{
				return Record.ContactId;
			}
			set
			{
				Record.ContactId = value;
			}
		}

		public int ThreadId
		{
			get
			{
				// Reads the live thread's id rather than the copy in the record, and gives 0 when
				// no thread is linked.
				if (thread != null)
				{
					return thread.Id;
				}
				return 0;
			}
		}

		public string ContactName
		{
			get
			{
				return string.Empty;
			}
		}

		public bool Locked
		{
			get
			{
				return Record.Locked;
			}
			set
			{
				Record.Locked = value;
			}
		}

		public bool Read
		{
			get
			{
				return Record.Read;
			}
			set
			{
				Record.Read = value;
			}
		}

		public IAttachmentList Attachments
		{
			get
			{
				return null;
			}
		}

		public string Subject
		{
			get
			{
				return "";
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		internal SmsItem(SmsThread thread)
		{
			this.thread = thread;
			Record.ThreadId = thread.Id;
		}

		internal SmsItem(SmsThread thread, string toNumber, string content, SmsType smsType)
		{
			this.thread = thread;
			Record.Number = toNumber;
			Record.Content = content;
			Record.SmsType = smsType;
			Record.ThreadId = thread.Id;
		}

		internal SmsItem(SmsThread thread, MsgItemRecord record)
		{
			this.thread = thread;
			// Adopts the loaded record as it is, so its stored id and values are kept rather than
			// renumbered.
			Record = record;
		}

		public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
		{
			// Writes nothing to the device; it only wraps the handler and state in a
			// DummyAsyncTask built with false.
			return new DummyAsyncTask(false, completed, userState);
		}
	}
}
