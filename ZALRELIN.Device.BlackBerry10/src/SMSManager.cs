/*
 * Gives access to a BlackBerry 10 device's messages. It creates one SmsThreadList and one
 * SmsItemList over the same manager and hands them out as Threads and AllSms. The thread list does
 * the actual loading through SmsLoadTask, and each SmsThread builds its items from its record.
 * Counts therefore mean something only after a load completes.
 */
using System;
using System.Data.SQLite;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.BlackBerry;

namespace ZALRELIN.Device.BlackBerry
{
	internal class SMSManager : ISmsManager
    {
		private BlackBerry10Device device;

		internal SmsThreadList threadList;
		internal SmsItemList smsList;

		public SMSManager(BlackBerry10Device device)
		{
			this.device = device;
			threadList = new SmsThreadList(this);
			smsList = new SmsItemList(this);
		}

		public BlackBerry10Device Device
		{
			get { return device; }
		}

		public int SMSCount
		{
			get
			{
				// The thread list is preferred once loaded: threads holding 3 and 4 messages give
				// 7. Otherwise the flat list's count is used if it has loaded, and 0 when neither
				// has.
				if (threadList.SyncState == SyncState.LoadCompleted)
				{
					int count = 0;
					foreach (SmsThread thread in threadList)
					{
						count += thread.Items.Count;
					}
					return count;
				}
				else if (smsList.SyncState == SyncState.LoadCompleted)
				{
					return smsList.Count;
				}
				else
				{
					return 0;
				}
			}
		}

        /// <summary>
        /// Get sms threads in device.
		/// Should call ISmsThreadList.Load to load all threads data from device before get threads, 
		/// otherwise, the returned ISmsThreadList.Count property would be equal to zero forever.
        /// </summary>
        public ISmsThreadList Threads
		{
            get { return threadList; }
		}

		public ISmsItemList AllSms
		{
			get { return smsList; }
		}

		public SmsCapacitabilities Capacitabilities
		{
			get
			{
				return SmsCapacitabilities.SupportOrigineData;
			}
		}
		
		public ISmsItem SendSms(string toNumber, string content, SmsType smsType, SyncCompletedHandler completed, out IAsyncTask task)
		{
			task = null;
			return null;
		}

        public IAsyncTask ClearAll(SyncCompletedHandler callback, object userState)
		{
			return null;
		}

		private void OnClearAll(object sender, SyncCompletedEventArgs e)
		{
		}

		#region IMobileResManager
		public event SmsNotificationEventHandler SmsNotification;

		public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}
		#endregion

	}
}
