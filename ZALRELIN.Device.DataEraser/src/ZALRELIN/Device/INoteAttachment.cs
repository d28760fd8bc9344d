namespace ZALRELIN.Device
{
    /// <summary>An attachment of a note.</summary>
    public interface INoteAttachment : IDataItem
    {
        int Id { get; }
    }
}
