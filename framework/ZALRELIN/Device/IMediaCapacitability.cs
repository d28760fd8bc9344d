namespace ZALRELIN.Device
{
    public interface IMediaCapacitability
    {
        string[] SupportFileExtensions { get; }

        IEncodeParams EncodeParams { get; }

        MediaCapacitability Capacitabilities { get; }
    }
}
