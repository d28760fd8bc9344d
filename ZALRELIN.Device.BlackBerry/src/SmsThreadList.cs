/*
 * The manager's list of conversation threads. OnLoad replaces the contents with MsgThreadRecord
 * values read through the device file manager. It builds each thread and its messages and accepts
 * their changes, so freshly loaded data does not show as modified. New threads take ids from a
 * counter that loading raises to the highest loaded id. SyncSupports reports write only.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.BlackBerry;
using ZALRELIN.Device.BlackBerry.Serialization;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;

namespace ZALRELIN.Device.BlackBerry
{
	internal class SmsThreadList : BaseMsgThreadList<SmsThread, ISmsThread>, ISmsThreadList, IMsgThreadList, IMobileList<IMsgThread>, System.Collections.ICollection, System.Collections.IEnumerable, IMobileListSync, IMobileSync, IMobileReadSync, IMobileWriteSync, IDataItemList
	{
		private SMSManager owner;

		private int maxId;

		public override MobileSyncSupports SyncSupports
		{
			get
			{
				return MobileSyncSupports.Write;
			}
		}

		internal SmsThreadList(SMSManager owner)
		{
			this.owner = owner;
		}

		protected override bool OnLoad(AsyncTask task, object userState)
		{
			// Clears first so a repeated load does not duplicate threads; maxId is not reset, so
			// it can only grow.
			base.ListClear();
			MsgThreadRecord[] array = owner.Device.FileManager.LoadContent<MsgThreadRecord>();
			// A null result leaves the list empty and still reports success.
			if (array != null)
			{
				MsgThreadRecord[] array2 = array;
				foreach (MsgThreadRecord msgThreadRecord in array2)
				{
					SmsThread smsThread = new SmsThread(owner, msgThreadRecord);
					base.ListAdd(smsThread);
					if (smsThread.Id > this.maxId)
					{
						this.maxId = smsThread.Id;
					}
					smsThread.AcceptChanges();
					MsgItemRecord[] items = msgThreadRecord.Items;
					// Items is iterated without a null check, so each record needs a message
					// array, which may be empty.
					foreach (MsgItemRecord msgItemRecord in items)
					{
						SmsItem smsItem = new SmsItem(smsThread, msgItemRecord);
						smsThread.Items.ListAdd(smsItem);
						// Each message is accepted right after it is attached, so the whole loaded
						// tree starts unmodified.
						smsItem.AcceptChanges();
					}
				}
			}
			return true;
		}

		ISmsThread ISmsThreadList.Find(int id)
		{
			return Find(id);
		}

		public SmsThread Find(int id)
		{
			using (System.Collections.Generic.IEnumerator<ISmsThread> enumerator = base.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// A linear scan that returns the first thread with the id, or null.
					SmsThread smsThread = (SmsThread)enumerator.Current;
					if (smsThread.Id == id)
					{
						return smsThread;
					}
				}
				return null;
			}
		}

		ISmsThread ISmsThreadList.Find(string[] numbers)
		{
			return (ISmsThread)base.Find(numbers);
		}

		public ISmsThread Add(int id, string[] numbers, DateTime lastTime)
		{
			SmsThread smsThread = new SmsThread(owner, id, numbers, lastTime);
			SmsThread obj = smsThread;
			// The caller's id is always overwritten; the counter starts at 0, so the first thread
			// gets 1. Loaded threads advance maxId, so a new id follows the highest loaded one.
			int num = this.maxId + 1;
			this.maxId = num;
			obj.Id = num;
			Add(smsThread);
			return smsThread;
		}

		public IMsgThread Add(string[] numbers, DateTime lastTime)
		{
			// Passes 0 as the id, which Add replaces with the next counter value in any case.
			return Add(0, numbers, lastTime);
		}

		ISmsThread ISmsThreadList.Add(int id)
		{
			// Creates a thread with no number, no contact and the current time; the counter
			// replaces the id argument, as in every Add.
			return this.Add(id, string.Empty, 0, string.Empty, string.Empty, DateTime.Now);
		}

		public SmsThread Add(int id, string number, int contactId, string name, string content, DateTime time)
		{
			SmsThread smsThread = new SmsThread(owner, id, number, contactId, name, content, time);
			SmsThread obj = smsThread;
			// Uses the same numbering as the other Add: with maxId 7 after loading, this thread
			// becomes 8.
			int num = this.maxId + 1;
			this.maxId = num;
			obj.Id = num;
			Add(smsThread);
			return smsThread;
		}

		IMsgThread IMsgThreadList.Find(string[] numbers)
		{
			return base.Find(numbers);
		}

		bool IMobileList<IMsgThread>.Remove(IMsgThread item)
		{
			return base.Remove(item);
		}

		IMsgThread IMobileList<IMsgThread>.this[int index]
		{
			get
			{
				return base[index];
			}
		}
	}
}
