// Stand-in for Outlook's application object: Outlook is a host program that is not on this
// machine, so every call fails as it does when Outlook is not installed.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public class ApplicationClass : Application
    {
        private const int ClassNotRegistered = unchecked((int)0x80040154);

        public NameSpace GetNamespace(string Type)
        {
            throw new COMException("Outlook is not installed.", ClassNotRegistered);
        }

        public object CreateItem(OlItemType ItemType)
        {
            throw new COMException("Outlook is not installed.", ClassNotRegistered);
        }
    }
}
