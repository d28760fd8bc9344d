// Stand-in for the support (CBS) server: a sent message is written as a text file, with its attachments beside it, into a local outbox folder, and the send completes.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using ZALRELIN.Device;

namespace Syromex.CBS
{
	public static class CBSSupportHelper
	{
		/// <summary>Where sent messages are kept: the user's application data, Support/Outbox.</summary>
		public static string OutboxPath
		{
			get
			{
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Support"), "Outbox");
			}
		}

		public static void SendMail(EmailInfo mail, SendMailOptions options, SyncCompletedHandler completed, object userState)
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				SyncCompletedEventArgs e;
				try
				{
					Directory.CreateDirectory(OutboxPath);
					StringBuilder text = new StringBuilder();
					text.AppendLine("From: " + mail.From);
					text.AppendLine("To: " + string.Join(", ", mail.To.ToArray()));
					text.AppendLine("Subject: " + mail.Subject);
					string name = Path.Combine(OutboxPath, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"));
					for (int i = 0; i < mail.Attachments.Count; i++)
					{
						string attachment = name + "-attachment" + (i + 1);
						using (Stream input = mail.Attachments[i].OpenRead(FileOptions.SequentialScan))
						using (Stream output = File.Create(attachment))
						{
							input.CopyTo(output);
						}
						text.AppendLine("Attachment: " + Path.GetFileName(attachment));
					}
					text.AppendLine();
					text.AppendLine(mail.Body);
					string file = name + ".txt";
					File.WriteAllText(file, text.ToString());
					Trace.WriteLine("Support mail kept in " + file);
					e = new SyncCompletedEventArgs(userState, SyncResult.Success, 0, null);
				}
				catch (Exception ex)
				{
					e = new SyncCompletedEventArgs(userState, SyncResult.Failed, 0, ex.Message);
				}
				if (completed != null)
				{
					completed(null, e);
				}
			});
		}
	}
}
