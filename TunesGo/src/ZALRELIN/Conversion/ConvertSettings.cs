using ZALRELIN.Device;

namespace ZALRELIN.Conversion
{
    /// <summary>A conversion to the format a device takes.</summary>
    public class ConvertSettings : IConvertSettings
    {
        public ConvertSettings(IEncodeParams encodeParams)
        {
            this.EncodeParams = encodeParams;
        }

        public IEncodeParams EncodeParams { get; private set; }

        public string OutputLocation { get; set; }
    }
}
