using System.Collections.Generic;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// The members of a chat.
    /// </summary>
    public class MsgNumberList : List<MsgNumber>, IMsgNumberList
    {
        public MsgNumber Add(int id, string uid, string number, string contactName)
        {
            MsgNumber item = new MsgNumber(id, uid, number, contactName);
            this.Add(item);
            return item;
        }
    }
}
