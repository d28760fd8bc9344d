/*
 * Holds the attachments of one Snapchat message. Each instance is added at most once, and lookups
 * go by Id. Adding by title builds a new record from the given values and wraps it as an
 * attachment owned by the same item. Dispose only clears the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.AppData;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.iTunesBackup;

namespace ZALRELIN.Device.AppData.Data.Snapchat
{
    public class SnapchatAttachmentList : ISnapchatAttachmentList, IDisposable
    {
        readonly SnapchatItem owner;
        readonly List<SnapchatAttachment> list = new List<SnapchatAttachment>();

        internal SnapchatAttachmentList(SnapchatItem owner)
        {
            this.owner = owner;
        }

        public void Add(SnapchatAttachment item)
        {
            if (!list.Contains(item))
                list.Add(item);
        }

        public IAttachment Add(string title, string fileName, string mimeType, MediaType mediaType)
        {
            BaseSnapchatAttachmentRecord record = new BaseSnapchatAttachmentRecord();
            record.From(title, fileName, mimeType, mediaType);
            SnapchatAttachment attachment = new SnapchatAttachment(owner, record);
            Add(attachment);
            return attachment;
        }

        /// <summary>
        /// Uses object.Equals on the boxed int Id, so the argument must be a boxed int. For
        /// example, Find(1) matches Id 1, while Find(1L) returns null. The first match wins, and
        /// null means none.
        /// </summary>
        public IAttachment Find(object id)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (object.Equals(list[i].Id, id)) return list[i];
            }
            return null;
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Remove(IAttachment item)
        {
            // An argument of another type is cast to null, so Remove then looks for a null entry.
            return list.Remove(item as SnapchatAttachment);
        }

        /// <summary>
        /// Out-of-range indexes throw, as List does; SnapchatThreadList's indexer returns null
        /// instead.
        /// </summary>
        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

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
            get { return list; }
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #region IDataItemList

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

        #endregion

        #region IDisposable

        public void Dispose()
        {
            list.Clear();
        }

        #endregion
    }
}
