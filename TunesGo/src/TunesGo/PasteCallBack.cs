using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows;
namespace TunesGo
{
    //DragCanceled raised，return paste location and paste files is cut operation

    public delegate void PasteCallBack(string dropLocation, bool isMobileDeviceFileCut);
}
