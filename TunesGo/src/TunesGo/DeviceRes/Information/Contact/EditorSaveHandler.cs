using TunesGo.DeviceRes.Information.Contact;

namespace TunesGo.DeviceRes.Information.Contact
{
    //Save editor buton click event
    public delegate void EditorSaveHandler(bool isAddNewContact, ZALRELIN.Device.IContact contact);
}
