namespace ZALRELIN.Device
{
    public interface IRenamableTitledObject : ITitledObject
    {
        new string Title { get; set; }
    }
}
