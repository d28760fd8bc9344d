namespace ZALRELIN.Device.SEAndroid
{
    /// <summary>The scanner of deleted data; an Android phone here has none.</summary>
    public interface IScanManager
    {
    }
}
