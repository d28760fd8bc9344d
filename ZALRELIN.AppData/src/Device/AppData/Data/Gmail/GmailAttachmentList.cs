/*
 * Holds one message's attachments in memory, with an Add that skips duplicates and a linear lookup
 * by Id. The loader and the overload that builds a record from title, file name, MIME type and
 * media type both feed the same list. The change-tracking members Modified and RejectChanges throw
 * NotSupportedException, so callers cannot use change tracking on this list.
 */
using System;
using System.Collections;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Gmail
{
    public class GmailAttachmentList : IGmailAttachmentList
    {
        private readonly GmailItem owner;
        private readonly System.Collections.Generic.List<GmailAttachment> list = new System.Collections.Generic.List<GmailAttachment>();

        internal GmailAttachmentList(GmailItem owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// An item the list already contains (by Equals) is ignored silently, so adding the same
        /// attachment twice leaves one entry.
        /// </summary>
        public void Add(GmailAttachment item)
        {
            if (!list.Contains(item)) list.Add(item);
        }

        /// <summary>
        /// Builds a new record from the arguments and wraps it with this list's owning message. The
        /// new attachment is always appended and returned.
        /// </summary>
        public IAttachment Add(string title, string fileName, string mimeType, MediaType mediaType)
        {
            BaseGmailAttachmentRecord rec = new BaseGmailAttachmentRecord();
            rec.From(title, fileName, mimeType, mediaType);
            GmailAttachment a = new GmailAttachment(owner, rec);
            Add(a);
            return a;
        }

        /// <summary>
        /// Compares with object.Equals against the boxed int Id, so the argument must itself be an
        /// int. Find(5) matches an attachment with Id 5, but Find(5L) does not, because
        /// Int32.Equals rejects an Int64. The first match wins.
        /// </summary>
        public IAttachment Find(object id)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (Equals(list[i].Id, id)) return list[i];
            }
            return null;
        }

        public void Clear()
        {
            list.Clear();
        }

        /// <summary>
        /// An item of another type becomes null through the as cast.
        /// </summary>
        public bool Remove(IAttachment item)
        {
            return list.Remove(item as GmailAttachment);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        /// <summary>
        /// Unlike the thread and message lists, this indexer does not guard the range, so an
        /// out-of-range index throws from the inner list.
        /// </summary>
        public IAttachment this[int index]
        {
            get { return list[index]; }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)list).CopyTo(array, index);
        }

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsSynchronized
        {
            get { return true; }
        }

        public object SyncRoot
        {
            // Callers that lock on SyncRoot lock on the inner list itself.
            get { return list; }
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public event DataItemChangeEventHandler ItemChanged;

        public event DataItemChangeEventHandler ItemChanging;

        public event DataItemCommitEventHandler ItemCommited;

        public event DataItemCommitEventHandler ItemCommiting;

        public bool Modified
        {
            get { throw new NotSupportedException(); }
        }

        public void RejectChanges()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Disposing only empties the list. The attachments themselves are not disposed.
        /// </summary>
        public void Dispose()
        {
            list.Clear();
        }
    }
}
