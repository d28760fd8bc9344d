using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows;
namespace TunesGo
{
    //Drag drop finish invoke
    public delegate void DragDropCallBack(string dropLocation);
}
