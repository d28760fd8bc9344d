/*
 * Message list used in two ways. Per thread, it keeps the owning thread and that thread's manager;
 * across the whole device, only the manager is set and the owner stays null. Its OnLoad reports
 * success without reading anything, so a per-thread list holds only what SmsThread's constructor
 * adds. The explicit interface members forward to the base list to satisfy ISmsItemList,
 * IMsgItemList and IMobileList<IMsgItem> at once.
 */
using System.Collections.Generic;
using System.Data.SQLite;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.BlackBerry;

namespace ZALRELIN.Device.BlackBerry
{
    internal class SmsItemList : BaseSmsItemList<SmsItem, ISmsItem>, ISmsItemList
    {
		private SMSManager smsManager;
        private SmsThread owner;
		
        //only LoadSms within a thread
        public SmsItemList(SmsThread thread)
        {
            this.owner = thread;
            this.smsManager = thread.Owner;
        }

		//load all SMS from device
        public SmsItemList(SMSManager smsManager)
        {
			this.smsManager = smsManager;
		}

		protected override bool OnLoad(AsyncTask task, object userState)
		{
			return true;
		}

		public ISmsItem Add(SmsType SmsType, string numbers, string body)
		{
			return null;
		}
		
		public override MobileSyncSupports SyncSupports
		{
			get { return MobileSyncSupports.SupportLoad; }
		}

		#region ISmsItemList
		
		ISmsItem ISmsItemList.Find(int id)
		{
			return base.Find(id);
		}

		ISmsItem ISmsItemList.this[int index]
		{
			get { return base[index]; }
		}

		#endregion

		#region IMsgItemList、ISmsItemList

		IMsgItem IMsgItemList.Add(string number, string body)
		{
			return base.Add(number, body);
		}

		bool IMobileList<IMsgItem>.Remove(IMsgItem item)
		{
			return base.Remove(item);
		}

		IMsgItem IMobileList<IMsgItem>.this[int index]
		{
			get
			{
				return base[index];
			}
		}
		#endregion
	}
}
