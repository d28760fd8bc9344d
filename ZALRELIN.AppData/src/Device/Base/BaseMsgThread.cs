using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A chat app's thread over its record; the subclass holds the messages.
    /// </summary>
    public class BaseMsgThread<T> : DataItem<T>
        where T : BaseMsgThreadRecord, new()
    {
        public BaseMsgThread()
        {
        }

        public BaseMsgThread(T record)
            : base(record)
        {
        }

        public string ChatName
        {
            get { return this.Record.chatName; }
        }

        public DateTime Time
        {
            get { return this.Record.time; }
        }

        public MsgNumberList Numbers
        {
            get { return this.Record.numberInfos; }
        }

        /// <summary>The messages loaded for the thread, set by its load task.</summary>
        public int MessageCount { get; set; }

        /// <summary>Whether a message read back from deleted data joined the thread.</summary>
        public bool HasRecoveryMsg { get; set; }
    }
}
