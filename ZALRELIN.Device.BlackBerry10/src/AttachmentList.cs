/*
 * Holds the attachments of one SmsItem. New entries are created through Add, which builds an
 * Attachment for the owning message, so its id derives from the current count, and then appends
 * it. Loaded entries are added by SmsItem's constructor, which then sets SyncState. Load reads
 * nothing of its own, and Find scans linearly.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class AttachmentList : DataItemList<Attachment, IAttachment>, IAttachmentList
    {
		private SmsItem smsItem;
		private SyncState syncState;

		public AttachmentList(SmsItem smsItem)
		{
			this.smsItem = smsItem;
		}

		IAttachment IAttachmentList.Add(string title, string fileName, string mimeType, MediaType mediaType)
		{
			return this.Add(title, fileName, mimeType, mediaType);
		}

		public Attachment Add(string title, string fileName, string mimeType, MediaType mediaType)
		{
			Attachment attachment = new Attachment(smsItem, title, fileName, mimeType, mediaType);
			Add(attachment);
			return attachment;
		}

		/// <summary>
		/// just for load only, no save operation supported
		/// </summary>
		public IAsyncTask Load(SyncCompletedHandler callback, object userState)
		{
			// The contents are already filled from the message record, so the task carries only
			// the callback and user state.
			AsyncTask task = new AsyncTask(callback, userState);
			task.Start();
			return task;
		}

		/// <summary>
		/// call this.save(callback, null, userState)
		/// </summary>
		public IAsyncTask Save(SyncCompletedHandler callback, object userState)
		{
			return Save(callback, null, userState);
		}

        public IAsyncTask Save(SyncCompletedHandler completed, SyncItemCompletedHandler itemCallback, object userState)
        {
            return null;
        }

		public IAttachment Find(object id)
		{
			foreach (IAttachment attachment in this)
			{
				// Static Equals compares boxed ids by value, so an int id matches an equal int;
				// the first match wins, and null is returned when none match.
				if (Equals(attachment.Id, id))
				{
					return attachment;
				}
			}
			return null;
		}

		public SmsItem SmsItem
		{
			get { return this.smsItem; }
		}

		public MobileSyncMethods SupportSyncMethods
		{
			get { return MobileSyncMethods.SaveChanges | MobileSyncMethods.CancelChanges; }
		}

		public SyncState SyncState
		{
			get { return this.syncState; }
			// The internal setter lets SmsItem mark the list loaded after filling it.
			internal set { this.syncState = value; }
		}

		public MobileSyncSupports SyncSupports
		{
			get { return MobileSyncSupports.SupportLoad; }
		}

	}
}
