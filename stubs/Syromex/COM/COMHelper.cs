// Stand-in for the COM helper library: releases what a component object holds (here the stand-in components are managed and disposable).
using System;

namespace Syromex.COM
{
	public static class COMHelper
	{
		public static void DisposeComObject(this object obj)
		{
			IDisposable disposable = obj as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
