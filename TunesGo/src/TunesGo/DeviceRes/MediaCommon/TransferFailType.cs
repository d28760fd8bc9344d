/*
 * Reasons a media transfer fails, numbered 0 to 3: missing file, conversion failure, lack of
 * space, or a general transfer failure.
 */
using System.Reflection;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>
    /// 媒体传输失败原因
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public enum TransferFailType
    {
        FileNoExists,
        ConvertFail,
        NoSpace,
        transferFail
    }
}
