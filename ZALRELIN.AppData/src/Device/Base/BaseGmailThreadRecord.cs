using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A Gmail thread record.
    /// </summary>
    public class BaseGmailThreadRecord : BaseMsgThreadRecord
    {
        public long itemsRowId;
        public string threadId;
        public string subject;
        public string fromName;
        public string fromEmail;
        public string[] labels;
        public GmailViewType viewType;
        public string viewTypes;
        public GmailKnownLabel knownLabels;
        public System.Collections.Generic.IDictionary<string, string> labelDisplayNames;
        public bool isStarred;
        public bool isImportant;
    }
}
