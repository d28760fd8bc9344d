using System.Collections;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A note of the phone's notes app.
    /// </summary>
    public interface INoteItem : IDataItem, IRecoveryDataItem
    {
        int Id { get; }
        string Title { get; }
        ICollection Attachments { get; }
    }
}
