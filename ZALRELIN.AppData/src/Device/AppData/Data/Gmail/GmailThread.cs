/*
 * Represents one Gmail conversation by exposing its thread record and owning its message list. The
 * loader supplies a row id, which becomes Id and keys the message query, and an account-qualified
 * internal key. GmailThreadList.FindInternal matches on that key to merge the same thread from
 * several databases into one object.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Gmail
{
    public class GmailThread : BaseMsgThread<BaseGmailThreadRecord>, IGmailThread
    {
        private readonly GmailManager owner;
        private readonly GmailItemList items;
        /// <summary>
        /// Row id of the thread in its source database. The loader also passes it to the message
        /// query for this thread.
        /// </summary>
        private readonly long itemsRowId;
        private readonly string internalKey;

        internal GmailThread(GmailManager owner, BaseGmailThreadRecord record, long itemsRowId, string internalKey)
            : base(record)
        {
            this.owner = owner;
            this.itemsRowId = itemsRowId;
            this.internalKey = internalKey;
            // The message list starts empty and is filled by the loader.
            items = new GmailItemList(this);
        }

        public int Id
        {
            // The long row id is narrowed to int. In the default unchecked context a value above
            // Int32.MaxValue wraps; for example, 4294967297 becomes 1.
            get { return (int)itemsRowId; }
        }

        /// <summary>
        /// Has the form "account|threadId", or "account|#rowId" when the record has no thread id.
        /// Matching on it ignores case.
        /// </summary>
        internal string InternalKey
        {
            get { return internalKey; }
        }

        public GmailItemList Items
        {
            get { return items; }
        }

        IMsgItemList IMsgThread.Items
        {
            get { return items; }
        }

        public string ThreadId
        {
            get { return Record.threadId; }
        }

        public GmailViewType ViewType
        {
            get { return Record.viewType; }
        }

        public string ViewTypes
        {
            get { return Record.viewTypes; }
        }

        public System.Collections.Generic.IDictionary<string, string> LabelDisplayNames
        {
            get { return Record.labelDisplayNames; }
        }

        public GmailKnownLabel KnownLabels
        {
            get { return Record.knownLabels; }
        }

        public bool IsStarred
        {
            get { return Record.isStarred; }
        }

        public bool IsImportant
        {
            get { return Record.isImportant; }
        }

        public string Subject
        {
            get { return Record.subject; }
        }

        public string FromEmail
        {
            get { return Record.fromEmail; }
        }

        public string FromName
        {
            get { return Record.fromName; }
        }

        public string Snippet
        {
            get { return Record.snippet; }
        }

        public string[] Labels
        {
            get { return Record.labels; }
        }
    }
}
