/*
 * Entry point for a device's text messages. It keeps the owning BlackBerryDevice and one
 * SmsThreadList created in the constructor, and the count and clear operations go through that
 * list. Each thread keeps its messages in its own SmsItemList, and the thread list loads stored
 * records through the device's file manager. Other code in the device layer raises SmsNotification
 * through OnSmsNotification to reach subscribers.
 */
using System;
using ZALRELIN.Device.BlackBerry;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class SMSManager : ISmsManager, IMobileResManager
	{
		private BlackBerryDevice device;

		private SmsThreadList threads;

		public event SmsNotificationEventHandler SmsNotification;

		public ISmsItem SendSms(string toNumber, string content, SmsType smsType, SyncCompletedHandler completed, out IAsyncTask task)
		{
			task = null;
			return null;
		}

		public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
		{
			// Clears the threads immediately; the returned DummyAsyncTask only wraps the caller's
			// handler and state.
			threads.ListClear();
			return new DummyAsyncTask(true, completed, userState);
		}

		public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
		{
			throw new NotImplementedException();
		}

		public int SMSCount
		{
			get
			{
				// Sums the message counts of all threads, so threads with 3 and 2 messages give 5,
				// and an empty list gives 0.
				int num = 0;
				foreach (SmsThread thread in threads)
				{
					num += thread.Items.Count;
				}
				return num;
			}
		}

		public BlackBerryDevice Device
		{
			get
			{
				return device;
			}
		}

		ISmsThreadList ISmsManager.Threads
		{
			get
			{
				return threads;
			}
		}

		public SmsThreadList Threads
		{
			get
			{
				return threads;
			}
		}

		ISmsItemList ISmsManager.AllSms
		{
			get
			{
				return null;
			}
		}

		private const SmsCapacitabilities capacitities = SmsCapacitabilities.SendSms | SmsCapacitabilities.Threads | SmsCapacitabilities.Orphans | SmsCapacitabilities.Filters;

		public SmsCapacitabilities Capacitabilities
		{
			get
			{
				return SmsCapacitabilities.SendSms | SmsCapacitabilities.Threads | SmsCapacitabilities.Orphans | SmsCapacitabilities.Filters;
			}
		}

		public SMSManager(BlackBerryDevice device)
		{
			this.device = device;
			this.threads = new SmsThreadList(this);
		}

		internal void OnSmsNotification(SmsNotificationEventArgs e)
		{
			// Skips raising the event when nobody has subscribed.
			if (SmsNotification != null)
			{
				SmsNotification(this, e);
			}
		}
	}
}
