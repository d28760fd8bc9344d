/*
 * Rebuilds the manager's thread list from the Line database at SourcePath. It resets the list
 * state first. Then, for each chat, it reads the messages, wraps them with their attachments into
 * a LineThread and adds that thread, and at the end it sorts the threads newest first. SyncState
 * ends as Loaded on success or when the database is missing, and as NotLoad on cancellation or
 * error.
 */
using System;
using ZALRELIN.Common;
using ZALRELIN.Device.AppData.Data.Line.AndroidLine;
using System.Collections.Generic;

namespace ZALRELIN.Device.AppData.Data.Line {
	internal class LoadAndroidLineThreadListTask : AsyncTask {
		private readonly LineManager manager;

		public LoadAndroidLineThreadListTask(LineManager manager, SyncCompletedHandler completed, object userState)
			: base(completed, userState) {
			this.manager = manager;
		}

		protected override bool OnWork(object workUserState) {
			Loger.WriteLine("LoadAndroidLineThreadListTask start. SourcePath=" + manager.SourcePath, LogLevel.Debug);

			// SyncVersion rises on every run, even one that later fails or is cancelled. The list
			// and MsgCount are emptied so that the rebuilt threads replace earlier ones instead of
			// joining them.
			manager.Threads.SyncState = SyncState.Loading;
			manager.Threads.SyncVersion++;
			manager.Threads.Clear();
			manager.Threads.MsgCount = 0;

			try {
				using (AndroidLineDB db = new AndroidLineDB(manager.SourcePath)) {
					// A missing database counts as a successful load of zero threads.
					if (!db.Exists) {
						Loger.WriteLine("LoadAndroidLineThreadListTask end. Result=True, Reason=DbNotFound, SourcePath=" + manager.SourcePath, LogLevel.Debug);
						manager.Threads.SyncState = SyncState.Loaded;
						return true;
					}

					manager.SetAccountMid(db.GetAccountMid());

					IList<AndroidLineThreadData> thrds = db.GetThreads();

					for (int i = 0; i < thrds.Count; i++) {
						// Cancellation is checked once per chat; threads already added stay in the
						// list while SyncState goes to NotLoad.
						if (IsCancelled) {
							Loger.WriteLine("LoadAndroidLineThreadListTask end. Result=False, Reason=Cancelled, SourcePath=" + manager.SourcePath, LogLevel.Debug);
							manager.Threads.SyncState = SyncState.NotLoad;
							return false;
						}

						AndroidLineThreadData thrd = thrds[i];

						IList<AndroidLineMessageData> msgs = db.GetMessages(thrd.ChatId);

						// The chat id becomes the thread's UID, which its messages report as
						// ThreadUID.
						LineThread thread = new LineThread(manager, thrd.Record, thrd.ChatId);

						for (int j = 0; j < msgs.Count; j++) {
							AndroidLineMessageData msg = msgs[j];

							LineMsgItem item = new LineMsgItem(thread, msg.Record);

							if(msg.Attachments!=null) {
								for(int k=0;k<msg.Attachments.Count;k++) {
									item.Attachments.Add(new LineAttachment(item, msg.Attachments[k]));
								}
							}

							thread.Items.Add(item);
						}

						// Marking the items Loaded makes their Count read the list directly.
						thread.Items.SyncState = SyncState.Loaded;
						thread.MessageCount = thread.Items.Count;

						manager.Threads.MsgCount += thread.Items.Count;
						manager.Threads.Add(thread);
					}

					manager.Threads.SortByTime();
				}
			}
			catch (Exception ex) {
				// Threads added before the exception stay in the list; only SyncState marks the
				// load as failed.
				Loger.WriteLine("LoadAndroidLineThreadListTask failed: " + ex.Message, LogLevel.Error);
				Loger.WriteLine("LoadAndroidLineThreadListTask end. Result=False, SourcePath=" + manager.SourcePath, LogLevel.Debug);
				manager.Threads.SyncState = SyncState.NotLoad;
				return false;
			}

			manager.Threads.SyncState = SyncState.Loaded;
			Loger.WriteLine("LoadAndroidLineThreadListTask end. Result=True, ThreadCount=" + manager.Threads.Count
				+ ", MsgCount=" + manager.Threads.MsgCount + ", SourcePath=" + manager.SourcePath, LogLevel.Debug);
			return true;
		}
	}
}
