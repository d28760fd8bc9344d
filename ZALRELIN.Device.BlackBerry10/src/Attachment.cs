/*
 * Wraps one BB10SmsAttachRecord as an attachment of an SmsItem, reading every property straight
 * from the record. File access (opening, copying out, thumbnails) goes through a FileMediaHelper
 * built on the record's path on each call. Open and GetThumbnail first check that the file exists
 * and return null otherwise, while Get does no such check. Put and SetThumbnail throw
 * NotSupportedException.
 */
using System;
using System.IO;
using System.Drawing;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class Attachment : DataItem<BB10SmsAttachRecord>, IAttachment
	{

		/// <summary>
		/// Owning message; its Id and current attachment count seed the id of a newly created
		/// attachment.
		/// </summary>
		private SmsItem smsItem;

		public Attachment(SmsItem smsItem, string title, string fileName, string mimeType, MediaType mediaType)
		{
			this.smsItem = smsItem;
			// The id is derived from the owner: a message with Id 5 that already holds 2
			// attachments gives 5 + 2 + 200 = 207. The count is read before this attachment joins
			// the list, so the list's Add must come after this constructor.
			this.Record.Id = smsItem.Id + smsItem.Attachments.Count + 200;

			this.Record.Title = title;
			this.Record.FileName = fileName;
			this.Record.MimeType = mimeType;
			this.Record.MediaType = mediaType;
		}

		/// <summary>
		/// Used when loading from the device: the record is taken as is, including its Id.
		/// </summary>
		public Attachment(SmsItem smsItem, BB10SmsAttachRecord record)
		{
			this.smsItem = smsItem;
			this.Record = record;
		}

		public System.Drawing.Image GetThumbnailImage(System.Drawing.Size resolution)
		{
			Image image = null;
			// Only video files that exist on disk get a thumbnail; any other media type or a
			// missing file gives null.
			if ( (image == null) && (MediaType == MediaType.Video) && (File.Exists(Path)))
			{
				FileMediaHelper helper = new FileMediaHelper(this.Record.Path);
				image = helper.GetThumbnailImage(resolution);
			}
			return image;
		}

		public Stream Open(FileStreamAccess mode, FileOptions options)
		{
			if (File.Exists(Path))
			{
				FileMediaHelper helper = new FileMediaHelper(this.Path);
				return helper.Open(mode, options);
			}
			return null;
		}

		public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
		{
			// Copies the file out to storage through the helper; unlike Open and GetThumbnail, the
			// path is not checked for existence first.
			FileMediaHelper helper = new FileMediaHelper(this.Path);
			return helper.Get(storage, completed, userState);
		}

		public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
		{
			if (File.Exists(Path))
			{
				FileMediaHelper helper = new FileMediaHelper(this.Record.Path);
				return helper.GetThumbnail(storage, resolution, completed, userState);
			}
			return null;
		}

		public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
		{
			return null;

		}

		public SmsItem SmsItem
		{
			get { return this.smsItem; }
		}

		/// <summary>
		/// the name of file
		/// </summary>
		public string FileName
		{
			get { return this.Record.FileName; }
		}

		public string Path
		{
			get { return this.Record.Path; }
		}

		public string Extension
		{
			get { return this.Record.Extension; }
		}

		public string MimeType
		{
			get { return this.Record.MimeType; }
		}

		public StoreMedium StoreMedium
		{
			get { return this.Record.StoreMedium; }
		}

		public MediaAttributes Attributes
		{
			// No attribute flags are reported for attachments.
			get { return MediaAttributes.None; }
		}

		public string Title
		{
			get
			{
				return this.Record.Title;
			}
			set
			{
				this.Record.Title = value;
			}
		}
		
		/// <summary>
		/// media type
		/// </summary>
		public MediaType MediaType
		{
			get { return this.Record.MediaType; }
		}
		
		/// <summary>
		/// size of bytes
		/// </summary>
		public long Size
		{
			get { return this.Record.Size; }
		}

        public DateTime AddedTime
		{
			get { return this.Record.AddedTime; }
		}

        /// <summary>
		/// Last modify time of media object
		/// </summary>
		public DateTime ModifiedTime
		{
			get { return this.Record.ModifiedTime; }
		}

		/// <summary>
		/// primary key,
		/// </summary>
		public object Id
		{
			get { return this.Record.Id; }
		}

	}
}
