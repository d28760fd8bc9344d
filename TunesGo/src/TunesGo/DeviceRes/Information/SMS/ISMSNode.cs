/*
 * Node contract holding a settable mode for showing all messages or only unread ones.
 */
namespace TunesGo.DeviceRes.Information.SMS
{
    public interface ISMSNode
    {
        SMSShowType SMSShowType { get; set; }

    }
}
