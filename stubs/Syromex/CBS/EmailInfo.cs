// Stand-in for the support server client's mail message.
using System.Collections.Generic;
using ZALRELIN.Device;

namespace Syromex.CBS
{
	public class EmailInfo
	{
		public EmailInfo()
		{
			To = new List<string>();
			Attachments = new List<IFileProvider>();
		}

		public string From { get; set; }

		public List<string> To { get; private set; }

		public string Subject { get; set; }

		public string Body { get; set; }

		public List<IFileProvider> Attachments { get; private set; }
	}
}
