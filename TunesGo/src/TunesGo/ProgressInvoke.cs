/*
 * Progress callback with current and total counts; percentShow is true when a caller leaves it
 * out.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows;

namespace TunesGo
{
    public delegate void ProgressInvoke(long current, long total, bool percentShow = true);
}
