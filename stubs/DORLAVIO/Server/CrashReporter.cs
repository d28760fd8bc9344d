// Stand-in for the crash reporter: unhandled exceptions are written to the log and handed to ExceptionHandled; no report server is contacted.
using System;
using System.Diagnostics;
using System.Threading;

namespace DORLAVIO.Server
{
	public static class CrashReporter
	{
		public static event Action<Exception> ExceptionHandled;

		public static void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
		{
			Report(e.Exception);
		}

		public static void AppDomainUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
		{
			Report(e.ExceptionObject as Exception);
		}

		private static void Report(Exception e)
		{
			if (e == null)
			{
				return;
			}
			Trace.WriteLine("Unhandled exception: " + e);
			Action<Exception> handled = ExceptionHandled;
			if (handled != null)
			{
				handled(e);
			}
		}
	}
}
