/*
 * Outcome of an export, telling success apart from failure and from user cancellation.
 */
namespace TunesGo.DeviceRes.MediaCommon
{
    public enum ExportResult
    {
        OK,
        Failed,
        /// <summary>
        /// 用户取消
        /// </summary>
        UserCancelled
    }
}
