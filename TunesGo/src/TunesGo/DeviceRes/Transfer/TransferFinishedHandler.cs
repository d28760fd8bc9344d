/*
 * Callback raised when a transfer ends, passing a count as its only data.
 */
namespace TunesGo.DeviceRes.Transfer
{
    public delegate void TransferFinishedHandler(int count);
}
