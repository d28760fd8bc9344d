/*
 * Top-level pages with explicit values 0 to 7, so numbers stored or compared elsewhere stay fixed
 * if members are reordered.
 */
using System.Windows;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace TunesGo
{
    public enum PageType : int
    {
        Device = 0,
        Music = 1,
        Video = 2,
        Photo = 3,
        Information = 4,
        App = 5,
        Explorer = 6,
        ToolBox = 7
    }
}
