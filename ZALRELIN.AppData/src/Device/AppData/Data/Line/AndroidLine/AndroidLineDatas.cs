namespace ZALRELIN.Device.AppData.Data.Line.AndroidLine
{
    #region AndroidLineThreadData
    /// <summary>
    /// line cliently client_contact_profile
    /// </summary>
    internal class AndroidLineThreadData
    {
        /// <summary>
        /// chatId
        /// </summary>
        public string ChatId;
        /// <summary>
        /// record data
        /// </summary>
        public ZALRELIN.Device.Base.BaseLineChatRecord Record;

        /// <summary>
        /// Leaves every field unset, so ChatId and Record stay null until the reader that builds
        /// the thread fills them.
        /// </summary>
        public AndroidLineThreadData()
        {
        }
    }
    #endregion AndroidLineThreadData

    #region AndroidLineMessageData

    /// <summary>
    /// line cliently msg_* table 
    /// </summary>
    internal class AndroidLineMessageData
    {
        /// <summary>
        /// chatId
        /// </summary>
        public string ChatId;
        /// <summary>
        /// local attach uri
        /// </summary>
        public string LocalUri;
        /// <summary>
        /// attachments parameter .ex the picture name
        /// </summary>
        public string Parameter;
        /// <summary>
        /// record data
        /// </summary>
        public ZALRELIN.Device.Base.BaseLineMessageRecord Record;
        /// <summary>
        /// record attachment data
        /// </summary>
        public System.Collections.Generic.IList<ZALRELIN.Device.Base.BaseLineAttachmentRecord> Attachments;
        /// <summary>
        /// Leaves Attachments null rather than empty, so code that reads a message must check for
        /// null before walking its attachments.
        /// </summary>
        public AndroidLineMessageData()
        {
        }
    }
    #endregion AndroidLineMessageData
}
