namespace ZALRELIN.Device
{
    public interface IBaseMetaInfo
    {
        string Artist { get; set; }

        string Album { get; set; }

        string Genre { get; set; }

        int Year { get; set; }
    }
}
