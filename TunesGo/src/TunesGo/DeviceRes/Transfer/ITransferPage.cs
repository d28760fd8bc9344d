using System.Windows.Forms;
using TunesGo.DeviceRes.App;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Transfer
{
    /// <summary>
    /// Per-item transfer state. Failed, Cancelled and Finish are the final states.
    /// </summary>
    public enum DetialStepStates
    {
        Normal,          // initiate
        Loading,         // load data
        Start,           // start
        Converting,      // converting
        Uploading,       // uploading
        Failed,          // transfer failed
        Cancelled,       // transfer cancel
        Finish           // transfer finish
    }
    /// <summary>
    /// Message transfer goes through erase, then transfer.
    /// </summary>
    public enum SmsStepStates
    { 
        Erasering,
        Transferring,
        Transfered
    }

}
