// Stand-in for Xamarin.Mac's AppKit.NSPasteboard: the general pasteboard is the WinForms clipboard.
using System;
using System.Windows.Forms;
using Foundation;

namespace AppKit
{
	public class NSPasteboard : NSObject
	{
		private static readonly NSPasteboard generalPasteboard = new NSPasteboard();
		public static readonly NSString NSPasteboardTypeString = new NSString("public.utf8-plain-text");

		public static NSPasteboard GeneralPasteboard
		{
			get { return generalPasteboard; }
		}

		public int ClearContents()
		{
			Clipboard.Clear();
			return 0;
		}

		public bool SetStringForType(string str, string type)
		{
			if (type != (string)NSPasteboardTypeString || string.IsNullOrEmpty(str))
			{
				return false;
			}
			try
			{
				Clipboard.SetText(str);
				return true;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("NSPasteboard.SetStringForType: " + e.Message);
				return false;
			}
		}
	}
}
