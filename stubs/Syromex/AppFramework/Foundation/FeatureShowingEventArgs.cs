// Stand-in for the app framework's (WAF) feature-offer event data.
using System;

namespace Syromex.AppFramework.Foundation
{
	public class FeatureShowingEventArgs : EventArgs
	{
		public FeatureShowingEventArgs(string functionId)
		{
			FunctionId = functionId;
		}

		public string FunctionId { get; private set; }
	}
}
