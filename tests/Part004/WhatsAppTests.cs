using System;
using System.Linq;
using System.Threading;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.AppData;
using ZALRELIN.Device.AppData.Data.WhatsApp;

namespace ZALRELIN.Tests.Part004
{
    public class WhatsAppTests
    {
        [Fact]
        public void LoadsThreadsMessagesWithAttachmentAndContactNames()
        {
            using (AppFolder folder = new AppFolder())
            {
                folder.Db(@"Databases/msgstore.db",
                    "create table chat_list(_id integer primary key, key_remote_jid text, subject text, creation integer, sort_timestamp integer, message_table_id integer, unseen_message_count integer)",
                    "create table messages(_id integer primary key, key_remote_jid text, key_from_me integer, key_id text, status integer, media_wa_type integer, timestamp integer, send_timestamp integer, media_size integer, remote_resource text, starred integer, data text, thumb_image text, origin integer, media_duration integer, media_name text, media_url text, media_caption text, raw_data blob, latitude real, longitude real)",
                    "create table group_participants(_id integer primary key, gjid text, jid text)",
                    "insert into chat_list values(1, '491701234@s.whatsapp.net', null, 1500000000000, 1500000300000, 2, 0)",
                    "insert into messages values(1, '491701234@s.whatsapp.net', 0, 'k1', 0, 0, 1500000100000, 0, 0, '491701234@s.whatsapp.net', 0, 'hello', null, 0, 0, null, null, null, null, 0, 0)",
                    "insert into messages values(2, '491701234@s.whatsapp.net', 1, 'k2', 13, 1, 1500000200000, 0, 3, null, 0, null, null, 0, 0, 'IMG-1.jpg', null, 'at the lake', null, 0, 0)");
                folder.Db(@"Databases/wa.db",
                    "create table wa_contacts(raw_contact_id integer, jid text, display_name text, number text, given_name text, family_name text, wa_name text)",
                    "insert into wa_contacts values(7, '491701234@s.whatsapp.net', 'Anna', '+491701234', 'Anna', null, null)");
                folder.Db(@"Databases/ws_app.db",
                    "create table media_info(p_path text, a_path text)",
                    "insert into media_info values('Media/IMG-1.jpg', '/sdcard/WhatsApp/Media/IMG-1.jpg')");
                string photo = folder.File("Media/IMG-1.jpg", new byte[] { 1, 2, 3 });
                WhatsAppManager manager = new WhatsAppManager(folder.Path, false, false);
                IMsgThreadList threads = ((IMsgResManager)manager).Threads;
                Assert.True(threads.Load(null, null).WaitDone());

                WhatsAppThread thread = (WhatsAppThread)threads[0];
                int count = threads.Count;
                Assert.Equal(1, count);
                Assert.Equal("Anna", thread.Record.numberInfos.Single().ContactName);
                ManualResetEvent all = new ManualResetEvent(false);
                thread.Items.allCompleted = (s, e) => all.Set();
                thread.Items.Load(null, null).WaitDone();
                Assert.True(all.WaitOne(10000));

                WhatsAppMsgItem[] messages = thread.Items.Cast<WhatsAppMsgItem>().OrderBy(m => m.Id).ToArray();
                Assert.Equal(new[] { "hello", "at the lake" }, messages.Select(m => m.Body));
                Assert.Equal("Anna", messages[0].ContactName);
                WhatsAppAttachment attachment = (WhatsAppAttachment)messages[1].Attachments[0];
                Assert.Equal(MediaType.Image, attachment.MediaType);
                Assert.Equal(photo, attachment.Record.localpath);
                // The photo counts as a photo only, not also among the other attachments.
                Assert.Equal(0, manager.OthersAttachments.Count);
                GC.KeepAlive(manager);
            }
        }

        [Fact]
        public void AppDataManagerLoadEndsCompletedAfterTheDeletedMessageScan()
        {
            using (AppFolder folder = new AppFolder())
            {
                folder.Db(@"Databases/msgstore.db", "create table messages(_id integer primary key)");

                AppDataManager manager = new AppDataManager();
                Assert.True(manager.LoadData(LoadKind.Android, BackupAppKind.Whatsapp, folder.Path, null, null).WaitDone());

                Assert.Equal(SyncState.Completed, ((WhatsAppThreadList)manager.WhatsAppManager.Threads).SyncState);
            }
        }
    }
}
