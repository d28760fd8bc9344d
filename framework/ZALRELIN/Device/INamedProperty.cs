namespace ZALRELIN.Device
{
    public interface INamedProperty : IContactProperty
    {
        /// <summary>The entry's label: a label name, or a label id as text.</summary>
        string Name { get; set; }
    }
}
