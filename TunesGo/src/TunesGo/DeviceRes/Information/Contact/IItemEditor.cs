using System;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.Contact
{
    /// <summary>
    /// Editor for one section of a contact. Save writes into newContact.
    /// </summary>
    interface IItemEditor
    {
        // Information of postback
        bool Save(IContact newContact);

        // Load data
        void LoadData(IContact contact);

        // increase one new row
        bool IsAddNewItemAllowed { get; }

        // add a refresh event
        event EventHandler ItemRemoved;
    }
}
