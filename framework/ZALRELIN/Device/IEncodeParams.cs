using System.Drawing.Imaging;

namespace ZALRELIN.Device
{
    public interface IEncodeParams
    {
        string FormatExt { get; }

        ImageFormat ImageFormat { get; }
    }
}
