/*
 * Adapts an SmsRecord to ISmsItem, with almost every property reading or writing the record
 * directly. One constructor prepares a new outgoing message in memory. The other wraps a record
 * read from the device and builds its AttachmentList from the record's attachment records.
 */
using System;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class SmsItem : DataItem<SmsRecord>, ISmsItem
    {
		private SmsThread thread;
		private AttachmentList attachments;

		/// <summary>
		/// create a new sms
		/// </summary>
		public SmsItem(SmsThread thread, string toNumber, string content, SmsType smsType)
		{
			this.thread = thread;
			Record.Number = toNumber;
			Record.Content = content;
			Record.SmsType = smsType;
			// The timestamp is local time, taken when the object is built rather than when
			// anything is sent.
			Record.Time = DateTime.Now;
		}

		/// <summary>
		/// load from device
		/// </summary>
		public SmsItem(SmsThread thread, SmsRecord record)
		{
			this.thread = thread;

			this.Record = record;
			// The list must exist before the loop, since each Attachment is added to it and reads
			// this item's attachment state.
			this.attachments = new AttachmentList(this);

			foreach(BB10SmsAttachRecord attr in record.Attachments)
			{
				Attachment attachment = new Attachment(this, attr);
				attachments.Add(attachment);
			}
			// Marked loaded so the attachments count as complete without a separate load call.
			attachments.SyncState = SyncState.LoadCompleted;
		}

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
			return null;
        }

		public SmsThread Thread
		{
			get { return thread; }
		}

		public IAttachmentList Attachments
		{
			get { return attachments; }
		}

		#region ISmsItem
		public string Number
		{
			get { return Record.Number; }
			set { Record.Number = value; }
		}

		public string Subject
		{
			get { return Record.Subject; }
			set { Record.Subject = value; }
		}

		public string Body
		{
			get { return Record.Content; }
			set { Record.Content = value; }
		}

		public SmsType SmsType
		{
			get { return Record.SmsType; }
			set { Record.SmsType = value; }
		}

		public DateTime Time
		{
			get { return Record.Time; }
			set { Record.Time = value; }
		}

		public SmsSendState SendState
		{
			get { return Record.SendState; }
			set { Record.SendState = value; }
		}

		public string ContactId
		{
			get { return Record.ContactId; }
			set { Record.ContactId = value; }
		}

		public string ContactName
		{
			// No contact lookup is done; the name is always empty.
			get { return string.Empty; }
		}

		public int ThreadId
		{
			// Read-only here: the thread link comes from the device record and cannot be changed
			// through the item.
			get { return Record.ThreadId; }
		}

		public bool Locked
		{
			get { return Record.Locked; }
			set { Record.Locked = value; }
		}

		public bool Read
		{
			get { return Record.Read; }
			set { Record.Read = value; }
		}

		public int Id
		{
			get { return Record.Id; }
		}
		#endregion

	}
}
