// Stand-in for the forms library's application information.
using System.Windows.Forms;

namespace Syromex.Forms
{
	public static class SimpleApplication
	{
		public static string ProductName
		{
			get { return Application.ProductName; }
		}
	}
}
