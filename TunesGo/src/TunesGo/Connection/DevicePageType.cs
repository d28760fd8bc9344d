/*
 * Pages shown during device connection; their int values run 0 to 9 in declaration order.
 */
namespace TunesGo.Connection
{
    public enum DevicePageType:int
    {
        //connect to device
        Connecting,
        Info,
        Sleep,
        NeedAuth,
        NeedDebugMode,
        Password,
        Recovery,
        ConnectFailed,
        UsbConnect,
        ConfirmDeamonInstall
    }
}
