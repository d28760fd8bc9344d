namespace ZALRELIN.Device
{
    public interface IContactPropertyLabel
    {
        int Id { get; }
        string Name { get; }
        string LabelName { get; }
        PropertyLabelType LabelType { get; }
        PropertyLabelKind Kind { get; }
    }
}
