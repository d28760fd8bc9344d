using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Thrown by a device file manager when the device refuses a file operation.
    /// </summary>
    public class MobileIOException : IOException
    {
        public MobileIOException(MobileFileErrorCode errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public MobileFileErrorCode ErrorCode { get; private set; }
    }
}
