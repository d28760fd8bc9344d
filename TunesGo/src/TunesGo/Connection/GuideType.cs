/*
 * Which guide to show: UsbConnect is 0 and ConnectFailed is 1.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows;

namespace TunesGo.Connection
{
    public enum GuideType:int
    {
        UsbConnect,
        ConnectFailed
    }
}
