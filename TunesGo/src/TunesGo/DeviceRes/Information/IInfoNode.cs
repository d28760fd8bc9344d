/*
 * Resource node that also records which information kind it holds, settable after creation.
 */
namespace TunesGo.DeviceRes.Information
{
    public interface IInfoNode : IResNode
    {
        /// <summary>
        /// 通讯录或短消息
        /// </summary>
        InfoType InfoType { get; set; }

    }
}
