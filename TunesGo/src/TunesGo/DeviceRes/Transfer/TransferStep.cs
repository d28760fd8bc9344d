/*
 * Ordered transfer steps starting at 1, so zero is no step: prepare, scan, erase, transfer and
 * done, with Canceled last at 7.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows;
namespace TunesGo.DeviceRes.Transfer
{
    public enum TransferStep
    {
        Prepare = 1,
        ScanFiles,
        ScanFilesFinished,
        Erasing,
        Transfering,
        Transfered,
        Canceled,
    }
}
