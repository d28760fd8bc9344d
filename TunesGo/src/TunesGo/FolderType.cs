/*
 * Folder open state: Open is 0 and Closed is 1.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows;
namespace TunesGo
{
    public enum FolderType
    {
        Open,
        Closed,
    }
}
