namespace ZALRELIN.Device
{
    /// <summary>
    /// A member of a chat: its contact id, the app's id for it (uid), its number and name.
    /// </summary>
    public class MsgNumber
    {
        public MsgNumber(int id, string number, string contactName)
            : this(id, number, number, contactName)
        {
        }

        public MsgNumber(int id, string uid, string number, string contactName)
        {
            this.Id = id;
            this.Uid = uid;
            this.Number = number;
            this.ContactName = contactName;
        }

        public int Id { get; private set; }

        public string Uid { get; private set; }

        public string Number { get; private set; }

        public string ContactName { get; private set; }

        public ChatMemberRole Role { get; set; }
    }
}
