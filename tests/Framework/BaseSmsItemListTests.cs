using System;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Tests.Framework
{
    public class BaseSmsItemListTests
    {
        class Sms : DataItem<DataRecord>, ISmsItem
        {
            public int Id { get; set; }
            public string Number { get; set; }
            public string Body { get; set; }
            public DateTime Time { get; set; }
            public SmsSendState SendState { get; set; }
            public bool Read { get; set; }
            public IAttachmentList Attachments { get { return null; } }
            public string Subject { get; set; }
            public SmsType SmsType { get; set; }
            public string ContactId { get; set; }

            public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
            {
                return null;
            }
        }

        // Loads by a task of its own, as the vendor backup's message list does.
        class SmsList : BaseSmsItemList<Sms, ISmsItem>, ISmsItemList
        {
            public MobileResLoadWay? LoadWay;

            public override AsyncTask GetLoadTask(MobileResLoadWay loadWay, SyncCompletedHandler completed, object userState)
            {
                return new AsyncTask((task, state) =>
                {
                    this.LoadWay = loadWay;
                    this.ListAdd(new Sms { Id = 7, SmsType = SmsType.SMS });
                    return true;
                }, null, completed, userState);
            }

            public ISmsItem Add(SmsType smsType, string number, string body)
            {
                Sms sms = new Sms { SmsType = smsType, Number = number, Body = body };
                this.Add(sms);
                return sms;
            }

            IMsgItem IMobileList<IMsgItem>.this[int index]
            {
                get { return this[index]; }
            }
        }

        [Fact]
        public void LoadRunsTheListsOwnLoadTask()
        {
            var list = new SmsList();

            Assert.True(list.Load(null, null).WaitDone());

            Assert.Equal(MobileResLoadWay.Std, list.LoadWay);
            Assert.Equal(7, list.Find(7).Id);
        }
    }
}
