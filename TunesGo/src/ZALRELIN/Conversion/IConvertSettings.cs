using ZALRELIN.Device;

namespace ZALRELIN.Conversion
{
    /// <summary>What a conversion makes: the format of its output, and the folder the output goes to.</summary>
    public interface IConvertSettings
    {
        IEncodeParams EncodeParams { get; }

        string OutputLocation { get; set; }
    }
}
