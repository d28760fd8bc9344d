/*
 * Holds the attachments of one Kik message in a private List and exposes them through
 * IKikAttachmentList. An attachment is either wrapped from a record handed in by the message
 * loader or built from a title, file name, MIME type and media type. Each attachment is tied to
 * the owning message item.
 */
using System;
using System.Collections.Generic;

using ZALRELIN.Common;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Kik
{
    public class KikAttachmentList : IKikAttachmentList
    {
        #region Fields
        /// <summary>
        /// Message that owns these attachments; the title-based Add passes it to every attachment
        /// it creates.
        /// </summary>
        KikMsgItem owner;
        List<KikAttachment> list;
        #endregion

        #region Constructor
        public KikAttachmentList(KikMsgItem owner)
        {
            this.owner = owner;
            this.list = new List<KikAttachment>();
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
            if (list != null)
            {
                list.Clear();
                list = null;
            }
        }

        #endregion

        #region IList<KikAttachment>

        /// <summary>
        /// Skips an item the list already contains, so adding the same attachment twice keeps a
        /// single entry.
        /// </summary>
        public void Add(KikAttachment item)
        {
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Builds a fresh record from the given values, wraps it as an attachment of the owning
        /// message, and adds it through the de-duplicating Add above.
        /// </summary>
        public IAttachment Add(string title, string fileName, string mimeType, MediaType mediaType)
        {
            BaseKikMsgAttachmentRecord record = new BaseKikMsgAttachmentRecord();
            record.From(title, fileName, mimeType, mediaType);
            KikAttachment item = new KikAttachment(owner, record);
            Add(item);
            return item;
        }

        /// <summary>
        /// Compares ids with object.Equals, so boxed ids of equal value match and a null id matches
        /// an attachment whose id is null; returns null when nothing matches.
        /// </summary>
        public IAttachment Find(object id)
        {
            foreach (KikAttachment item in list)
            {
                if (object.Equals(item.Id, id))
                {
                    return item;
                }
            }
            return null;
        }

        public void Clear()
        {
            if (list != null)
            {
                list.Clear();
            }
        }

        /// <summary>
        /// Only KikAttachment instances are stored, so any other IAttachment returns false without
        /// a search.
        /// </summary>
        public bool Remove(IAttachment item)
        {
            KikAttachment attachment = item as KikAttachment;
            if (attachment != null)
            {
                return list.Remove(attachment);
            }
            return false;
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public IAttachment this[int index]
        {
            get { return list[index]; }
        }
        #endregion

        #region ICollection<KikAttachment>

        /// <summary>
        /// Uses the non-generic ICollection.CopyTo so the attachments can be copied into an untyped
        /// Array, starting at index.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            ((System.Collections.ICollection)list).CopyTo(array, index);
        }

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsSynchronized
        {
            get { return true; }
        }

        /// <summary>
        /// Hands out the inner list itself as the lock object.
        /// </summary>
        public object SyncRoot
        {
            get { return list; }
        }
        #endregion
        #region IEnumerable<KikAttachment>

        public System.Collections.IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion
        #region IDataItemList

        public event DataItemChangeEventHandler ItemChanged;
        public event DataItemChangeEventHandler ItemChanging;
        public event DataItemCommitEventHandler ItemCommited;
        public event DataItemCommitEventHandler ItemCommiting;

        public bool Modified
        {
            get { throw new NotImplementedException(); }
        }

        public void RejectChanges()
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
