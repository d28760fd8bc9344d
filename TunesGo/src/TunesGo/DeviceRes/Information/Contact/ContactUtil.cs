using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.Contact
{
    /// <summary>Contact helpers shared by the contact import and export code.</summary>
    public class ContactUtil
    {
        public static readonly ContactUtil Instance = new ContactUtil();

        /// <summary>
        /// The id of the phone's label of the given kind named labelName (e.g. "Mobile"), or of
        /// its "Other" label when it has none of that name; 0 when it has neither.
        /// </summary>
        public int GetContactLabelTypeID(string labelName, IMobileDevice device, PropertyLabelType type)
        {
            IContactPropertyLabelList labels = device.ContactManager.Labels;
            if (labels.SyncState != SyncState.Loaded)
            {
                labels.Load(null, null).WaitDone();
            }
            IContactPropertyLabel label = labels.Find(labelName, type, PropertyLabelKind.Preset | PropertyLabelKind.Custom)
                ?? labels.Find("Other", type, PropertyLabelKind.Preset | PropertyLabelKind.Custom);
            return label == null ? 0 : label.Id;
        }
    }
}
