using System.Drawing;

namespace ZALRELIN.Device
{
    public interface IVisualMedia : IMedia
    {
        Size Resolution { get; }
    }
}
