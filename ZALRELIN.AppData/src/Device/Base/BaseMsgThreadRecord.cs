using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// The fields every chat app's thread record shares.
    /// </summary>
    public class BaseMsgThreadRecord : DataRecord
    {
        public int id;
        public string chatName;
        public SmsChatType chatType;
        public DateTime time;
        public string snippet;
        public int lastmsgid;
        public int msgcount;
        public int unreadcount;
        public MsgNumberList numberInfos = new MsgNumberList();
    }
}
