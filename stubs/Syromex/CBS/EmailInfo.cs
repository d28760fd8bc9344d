// Stand-in for the support server client's mail message.
using System.Collections.Generic;

namespace Syromex.CBS
{
	public class EmailInfo
	{
		public EmailInfo()
		{
			To = new List<string>();
			Attachments = new List<object>();
		}

		public string From { get; set; }

		public List<string> To { get; private set; }

		public string Subject { get; set; }

		public string Body { get; set; }

		/// <summary>File providers of the attached files.</summary>
		public List<object> Attachments { get; private set; }
	}
}
