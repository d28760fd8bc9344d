/*
 * Holds the attachments of one WhatsApp message or of a manager-wide list in an in-memory list of
 * WhatsAppAttachment objects. Each instance is owned either by a message item or by a manager,
 * depending on which constructor built it, and the other owner reference stays null. Items come in
 * through Add(WhatsAppAttachment), which skips duplicates, and are read back by index, by
 * enumeration or by Find. Dispose empties the list and drops it, so after that only Clear is still
 * guarded against the null list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.WhatsApp
{
    public class WhatsAppAttachmentList : IWhatsappAttachmentList, IDataItemList
    {
        /// <summary>
        /// Set only by the message-item constructor; stays null for a manager-owned list.
        /// </summary>
        private WhatsAppMsgItem msgItem;
        private List<WhatsAppAttachment> list;
        /// <summary>
        /// Set only by the manager constructor; stays null for a message-owned list.
        /// </summary>
        private WhatsAppManager manager;
        public WhatsAppAttachmentList(WhatsAppMsgItem msgItem)
        {
            this.msgItem = msgItem;
            this.list = new List<WhatsAppAttachment>();
        }

        public WhatsAppAttachmentList(WhatsAppManager owner)
        {
            this.manager = owner;
            this.list = new List<WhatsAppAttachment>();
        }

        #region IDisposable
        public void Dispose()
        {
            this.Disposing(true);
        }

        private void Disposing(bool dispose)
        {
            if (this.list != null)
            {
                this.list.Clear();
                this.list = null;
            }
        }
        #endregion IDisposable

        internal WhatsAppMsgItem Owner { get { return this.msgItem; } }

        internal WhatsAppManager Manager { get { return this.manager; } }

        /// <summary>
        /// Duplicates are skipped through List.Contains, so equality is whatever WhatsAppAttachment
        /// defines (reference equality unless it overrides Equals).
        /// </summary>
        public void Add(WhatsAppAttachment item)
        {
            if (!this.list.Contains(item))
                this.list.Add(item);
        }

        public IAttachment Add(string title, string fileName, string mimeType, MediaType mediaType)
        {
            return null;
        }

        /// <summary>
        /// Linear scan that returns the first attachment whose Id matches, or null. The id must be
        /// a boxed int: any other type throws InvalidCastException at the cast, and null throws
        /// NullReferenceException.
        /// </summary>
        public IAttachment Find(object id)
        {
            foreach (var item in this.list)
            {
                if (item.Id == (int)id)
                    return item;
            }
            return null;
        }
        #region Implementation of IList
        public void Clear()
        {
            if (this.list != null)
                this.list.Clear();
        }

        /// <summary>
        /// Anything that is not a WhatsAppAttachment, including null, returns false and leaves the
        /// list unchanged.
        /// </summary>
        public bool Remove(IAttachment item)
        {
            WhatsAppAttachment record = item as WhatsAppAttachment;
            return (record != null)
                    ? this.list.Remove(record)
                    : false;
        }

        public void RemoveAt(int index)
        {
            this.list.RemoveAt(index);
        }
        public IAttachment this[int index] { get { return this.list[index]; } }
        #endregion

        #region Implementation of ICollection
        /// <summary>
        /// Goes through the non-generic ICollection.CopyTo, so the target can be any Array whose
        /// element type can hold the attachments.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            ((ICollection)this.list).CopyTo(array, index);
        }

        public int Count { get { return this.list.Count; } }

        public bool IsSynchronized { get { return true; } }

        /// <summary>
        /// Callers that lock on SyncRoot lock the inner list itself.
        /// </summary>
        public object SyncRoot { get { return this.list; } }
        #endregion

        #region Implementation of IEnumerable
        /// <summary>
        /// Hands out the inner list's enumerator, so adding or removing items while enumerating
        /// makes it throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.list.GetEnumerator();
        }
        #endregion

        #region Implementation of IDataItemList
        /// <summary>
        /// None of the code here raises these events.
        /// </summary>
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
