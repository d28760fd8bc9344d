using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// The fields every chat app's message record shares; body and sendState name text and sendstate.
    /// </summary>
    public class BaseMsgItemRecord : DataRecord
    {
        public int id;
        public string number;
        public string contactName;
        public string text;
        public DateTime time;
        public bool read;
        public bool isfromme;
        public SmsSendState sendstate;
        public MsgType msgType;
        public MsgNoticeType noticeType;
        public string tonumber;
        public string toname;

        public string body
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public SmsSendState sendState
        {
            get { return this.sendstate; }
            set { this.sendstate = value; }
        }
    }
}
