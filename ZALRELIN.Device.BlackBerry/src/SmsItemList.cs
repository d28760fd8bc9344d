/*
 * Holds the messages of one SmsThread and creates new SmsItem instances with ids from a per-list
 * counter. Loading and saving report success without doing any work; the thread list fills these
 * lists directly through ListAdd. Explicit interface members forward to the typed base list, so
 * the same items serve the SMS, generic message and mobile-list views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.BlackBerry;
using ZALRELIN.Device.BlackBerry.Serialization;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;

namespace ZALRELIN.Device.BlackBerry
{
	internal class SmsItemList : BaseSmsItemList<SmsItem, ISmsItem>, ISmsItemList, IMsgItemList, IMobileList<IMsgItem>, System.Collections.ICollection, System.Collections.IEnumerable, IDataItemList, IMobileReadSync, IMobileListSync, IMobileSync, IMobileWriteSync
	{
		private SmsThread thread;

		private int maxId;

		public int UnreadCount
		{
			get
			{
				// Counts the messages whose Read flag is false with a full scan; an empty list
				// gives 0.
				int num = 0;
				using (System.Collections.Generic.IEnumerator<ISmsItem> enumerator = base.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (!enumerator.Current.Read)
						{
							num++;
						}
					}
				}
				return num;
			}
		}

		internal SmsItemList(SmsThread thread)
		{
			this.thread = thread;
		}

		protected override void OnItemChanged(DataItemChangeEventArgs e)
		{
			base.OnItemChanged(e);
			DataItemAction action = e.Action;
			if (action == DataItemAction.Add || action == DataItemAction.Remove || action == DataItemAction.Clear)
			{
				if (thread.ItemState == DataItemState.Modified)
				{
					thread.SetModified();
				}
			}
		}

		protected override bool OnLoad(AsyncTask task, object userState)
		{
			return true;
		}

		protected override bool OnSave(AsyncTask task, object userState)
		{
			return true;
		}

		public SmsItem Add()
		{
			SmsItem smsItem = new SmsItem(thread);
			SmsItem obj = smsItem;
			// The counter starts at 0 and only this method moves it, so messages created here get
			// ids 1, 2, 3 and so on; items added through ListAdd do not advance it.
			int num = this.maxId + 1;
			this.maxId = num;
			obj.Id = num;
			Add(smsItem);
			return smsItem;
		}

		public SmsItem Add(SmsType smsType, string number, string body)
		{
			// Reuses Add() so the new message already has its id and is in the list before its
			// fields are set.
			SmsItem smsItem = Add();
			smsItem.SmsType = smsType;
			smsItem.Number = number;
			smsItem.Body = body;
			// The current local time is stamped here, and the Time setter stores it as UTC.
			smsItem.Time = DateTime.Now;
			smsItem.SendState = SmsSendState.None;
			return smsItem;
		}

		ISmsItem ISmsItemList.Add(SmsType smsType, string number, string body)
		{
			return Add(smsType, number, body);
		}

		ISmsItem ISmsItemList.Find(int id)
		{
			return base.Find(id);
		}

		ISmsItem ISmsItemList.this[int index]
		{
			get
			{
				return base[index];
			}
		}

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
	}
}
