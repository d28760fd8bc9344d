/*
 * Username and alias row that WeChatDeletedDB.GetFtsContacts reads and filters.
 */
namespace ZALRELIN.AppData.WeChat
{
    class FtsContact
    {
        [System.Reflection.Obfuscation]
        public string username;
        [System.Reflection.Obfuscation]
        public string alias;
    }
}
