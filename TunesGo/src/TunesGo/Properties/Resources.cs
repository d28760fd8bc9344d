using System.Drawing;
using DORLAVIO.Engine;

namespace TunesGo.Properties
{
    /// <summary>The program's built-in pictures: the skin's image of that name, else a blank the size of the designer's phone picture.</summary>
    internal static class Resources
    {
        internal static Image DefaultPhone
        {
            get { return SkinEngine.LoadImage("DefaultPhone") ?? new Bitmap(225, 330); }
        }

        internal static Image DefaultAndroidPhone
        {
            get { return SkinEngine.LoadImage("DefaultAndroidPhone") ?? new Bitmap(225, 330); }
        }
    }
}
