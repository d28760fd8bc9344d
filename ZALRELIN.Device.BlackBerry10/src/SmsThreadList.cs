/*
 * Device-wide list of SMS threads, owned by an SMSManager whose device decides whether loading may
 * happen. Loading runs an SmsLoadTask when the device allows it; otherwise nothing is read and the
 * task completes empty. The explicit interface members forward Find, Remove and the indexer to the
 * base list, so ISmsThreadList and IMsgThreadList share one implementation.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.BlackBerry;

namespace ZALRELIN.Device.BlackBerry
{
    internal class SmsThreadList : BaseSmsThreadList<SmsThread, ISmsThread>, ISmsThreadList
    {
        private SMSManager owner;

        public SmsThreadList(SMSManager owner)
        {
            this.owner = owner;
        }

		public ISmsThread Add(int id)
		{
			return null;
		}

		public IMsgThread Add(string[] numbers, DateTime lastTime)
		{
			return null;
        }

		public ISmsThread Add(int id, string[] numbers, DateTime lastTime)
        {
            return null;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
			// When loading is not allowed, the short-circuit returns true without running
			// anything. Otherwise the nested SmsLoadTask gets a null handler, because the outer
			// task already holds the caller's callback.
			return !owner.Device.AllowLoadData || task.ExecuteTask(new SmsLoadTask(owner, null, userState));
        }

		public override AsyncTask GetLoadTask(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
		{
			if (owner.Device.AllowLoadData)
			{
				// The completion handler goes to SmsLoadTask when loading is allowed; otherwise
				// the empty AsyncTask returned calls it once started, loading nothing.
				return new SmsLoadTask(owner, completed, userState);
			}
			else
			{
				return new AsyncTask(completed, userState);
			}
		}

		public SMSManager Owner
		{
			get { return owner; }
		}

		public override MobileSyncSupports SyncSupports
		{
			get { return MobileSyncSupports.SupportLoad; }
		}

		#region ISmsThreadList

		ISmsThread ISmsThreadList.Find(int id)
		{
			return base.Find(id);
		}

		ISmsThread ISmsThreadList.Find(string[] numbers)
		{
			return base.Find(numbers);
		}
		#endregion

		#region IMsgThreadList

		IMsgThread IMsgThreadList.Find(string[] numbers)
		{
			return base.Find(numbers);
		}
		#endregion

		#region ISmsThreadList、IMsgThreadList

		bool IMobileList<IMsgThread>.Remove(IMsgThread item)
		{
			return base.Remove(item);

		}

		IMsgThread IMobileList<IMsgThread>.this[int index]
		{
			get { return base[index]; }
		}
		#endregion

	}
}
