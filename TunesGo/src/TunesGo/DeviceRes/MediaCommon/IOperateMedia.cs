/*
 * Counters shared by media operations: read-only success and failure counts, plus the device the
 * media comes from.
 */
using ZALRELIN;

namespace TunesGo.DeviceRes.MediaCommon
{
    public interface IOperateMedia
    {
        /// <summary>
        /// 迁移文件成功数
        /// </summary>
        int FinishedCount { get; }

        /// <summary>
        /// 迁移失败数
        /// </summary>
        int FailedCount { get; }

        ZALRELIN.Device.IMobileDevice SourceDevice { get; }
    }

}
