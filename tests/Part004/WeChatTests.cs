using System;
using System.Linq;
using System.Text;
using Xunit;
using ZALRELIN.AppData.Common;
using ZALRELIN.AppData.Data;
using ZALRELIN.AppData.WeChat;
using ZALRELIN.Common;
using ZALRELIN.Device.AppData;
using ZALRELIN.Device.SocialApp;

namespace ZALRELIN.Tests.Part004
{
    public class WeChatTests
    {
        [Fact]
        public void AndroidLoadsThreadsAndMessagesFromTheMessageDatabase()
        {
            using (AppFolder folder = new AppFolder())
            {
                string db = folder.Db(@"MicroMsg/0123/EnMicroMsg.db",
                    "create table message(msgId integer primary key, talker text, createTime integer, content text, isSend integer, status integer, type integer)",
                    "create table rcontact(username text, type integer, nickname text, conRemark text, alias text)",
                    "create table img_flag(username text, reserved2 text)",
                    "insert into rcontact values('wxid_bob', 3, 'Bob', null, null)",
                    "insert into message values(1, 'wxid_bob', 1500000000000, 'hi there', 0, 3, 1)",
                    "insert into message values(2, 'wxid_bob', 1500000060000, 'hello Bob', 1, 2, 1)");

                AndroidWeChatManager manager = new AndroidWeChatManager(db, null, db);
                Assert.True(manager.Load(null, null, false).WaitDone());

                ISocialAppWeChatThread thread = Assert.Single(manager.Threads);
                Assert.Equal("wxid_bob", thread.ChatId);
                Assert.Equal("Bob", thread.ChatName);
                Assert.Equal(new[] { "hi there", "hello Bob" }, thread.WeChatMsgItems.Select(m => m.Msg));
                Assert.Equal("wxid_bob", thread.WeChatMsgItems.First().Sender);
            }
        }

        [Fact]
        public void IosLoadsThreadsFromTheAccountsDatabasesInABackupFolder()
        {
            using (AppFolder folder = new AppFolder())
            {
                string account = HashHelper.ComputeMD5("wxid_me", Encoding.UTF8, false);
                folder.File("4cdbfaba117c3a12ae120d4cb37b969f50299c56", Encoding.UTF8.GetBytes(
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>$objects</key><array>" +
                    "<string>$null</string><string>wxid_me</string><string>13800000000</string><string>Me</string></array></dict></plist>"));
                string bob = "Chat_" + HashHelper.ComputeMD5("wxid_bob", Encoding.UTF8, false);
                folder.Db(BackupFile("Documents/" + account + "/DB/MM.sqlite"),
                    "create table " + bob + "(TableVer integer, MesLocalID integer, MesSvrID integer, CreateTime integer, Message text, Status integer, ImgStatus integer, Type integer, Des integer)",
                    "insert into " + bob + " values(1, 1, 11, 1500000000, 'hi from Bob', 4, 1, 1, 1)",
                    "insert into " + bob + " values(1, 2, 12, 1500000060, 'hi Bob', 2, 1, 1, 0)");
                folder.Db(BackupFile("Documents/" + account + "/session/session.db"),
                    "create table SessionAbstract(UsrName text, CreateTime integer, unreadcount integer, ConStrRes1 text, ConStrRes2 blob)",
                    "insert into SessionAbstract values('wxid_bob', 1500000060, 0, '', null)",
                    "insert into SessionAbstract values('weixin', 1500000070, 0, '', null)");
                folder.Db(BackupFile("Documents/" + account + "/DB/WCDB_Contact.sqlite"),
                    "create table Friend(userName text, type integer, certificationFlag integer, imgStatus integer, encodeUserName text, dbContactLocal blob, dbContactOther blob, dbContactRemark blob, dbContactHeadImage blob, dbContactProfile blob, dbContactSocial blob, dbContactChatRoom blob, dbContactBrand blob)",
                    "insert into Friend values('wxid_bob', 3, 0, 0, null, null, null, null, x'00', null, null, null, null)");

                AppDataManager manager = new AppDataManager();
                Assert.True(manager.LoadData(LoadKind.IOS, BackupAppKind.Wechat, folder.Path, null, null).WaitDone());

                Assert.Equal("wxid_me", manager.WeChatManager.Account.Id);
                ISocialAppWeChatThread thread = Assert.Single(manager.WeChatManager.Threads);
                Assert.Equal("wxid_bob", thread.ChatId);
                Assert.Equal(new[] { "hi from Bob", "hi Bob" }, thread.WeChatMsgItems.Select(m => m.Msg));
                Assert.Equal("wxid_bob", thread.WeChatMsgItems.First().Sender);
                // Text messages carry no attachment.
                Assert.All(thread.WeChatMsgItems, m => Assert.Empty(m.WeChatAttachments));
            }
        }

        [Fact]
        public void IosChatsAreReadAgainByASecondReadOnTheSameDatabase()
        {
            using (AppFolder folder = new AppFolder())
            {
                string bob = "Chat_" + HashHelper.ComputeMD5("wxid_bob", Encoding.UTF8, false);
                string msg = folder.Db("MM.sqlite", "create table " + bob + "(TableVer integer, MesLocalID integer, MesSvrID integer, CreateTime integer, Message text, Status integer, ImgStatus integer, Type integer, Des integer)");
                string chat = folder.Db("session.db", "create table SessionAbstract(UsrName text, CreateTime integer, unreadcount integer, ConStrRes1 text, ConStrRes2 blob)",
                    "insert into SessionAbstract values('wxid_bob', 1500000000, 0, '', null)");
                using (WeChatMessage messages = new WeChatMessage(msg, chat, folder.File("contact.sqlite", null), "me", false))
                {
                    Assert.Single(messages.GetItems());
                    Assert.Single(messages.GetItems());
                }
            }
        }

        [Fact]
        public void AndroidFindsAMessageAddedToAThreadByItsServerId()
        {
            AndroidWeChatThread thread = new AndroidWeChatThread(new AndroidWeChatManager(null, null, null));
            ISocialAppWeChatMsgItemList items = thread.WeChatMsgItems;
            items.Add("wxid_bob", 1, 0, 11, new DateTime(2017, 7, 14), "hi", 3, 1, 0, "wxid_bob");
            AndroidWeChatMsgItem second = (AndroidWeChatMsgItem)items.Add("wxid_bob", 1, 0, 12, new DateTime(2017, 7, 14), "hello", 2, 1, 1, null);

            Assert.Same(second, items.Find(12));
            Assert.Null(items.Find(13));
            // Disposing the thread disposes its messages, which drop their attachment lists.
            thread.Dispose();
            Assert.Null(second.WeChatAttachments);
        }

        [Fact]
        public void AndroidThreadListDisposeReachesTheAttachmentsOfItsMessages()
        {
            AndroidWeChatThreadList threads = new AndroidWeChatThreadList(new AndroidWeChatManager(null, null, null));
            AndroidWeChatThread thread = threads.Add("wxid_bob", new DateTime(2017, 7, 14), null, null);
            AndroidWeChatMsgItem msg = (AndroidWeChatMsgItem)thread.WeChatMsgItems.Add("wxid_bob", 1, 0, 11, new DateTime(2017, 7, 14), "hi", 3, 1, 0, null);
            AndroidWeChatAttachment file = new AndroidWeChatAttachment(msg);
            msg.WeChatAttachments.Add(file);

            threads.Dispose();
            Assert.Null(file.Record);
        }

        [Fact]
        public void IosForcedThreadLoadReadsTheAccountsDatabases()
        {
            using (AppFolder folder = new AppFolder())
            {
                folder.File("4cdbfaba117c3a12ae120d4cb37b969f50299c56", Encoding.UTF8.GetBytes(
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>$objects</key><array>" +
                    "<string>$null</string><string>wxid_me</string></array></dict></plist>"));
                string account = HashHelper.ComputeMD5("wxid_me", Encoding.UTF8, false);
                string bob = "Chat_" + HashHelper.ComputeMD5("wxid_bob", Encoding.UTF8, false);
                folder.Db(BackupFile("Documents/" + account + "/DB/MM.sqlite"),
                    "create table " + bob + "(TableVer integer, MesLocalID integer, MesSvrID integer, CreateTime integer, Message text, Status integer, ImgStatus integer, Type integer, Des integer)",
                    "insert into " + bob + " values(1, 1, 11, 1500000000, 'hi from Bob', 4, 1, 1, 1)");
                folder.Db(BackupFile("Documents/" + account + "/session/session.db"),
                    "create table SessionAbstract(UsrName text, CreateTime integer, unreadcount integer, ConStrRes1 text, ConStrRes2 blob)",
                    "insert into SessionAbstract values('wxid_bob', 1500000000, 0, '', null)");

                WeChatThreadList threads = new WeChatManager(folder.Path).Threads;
                Assert.True(threads.GetLoadTask(true, null, null).WaitDone());
                Assert.Equal("wxid_bob", Assert.Single(threads).ChatId);
            }
        }

        [Fact]
        public void IosDeletedContactsAreAllAdded()
        {
            using (AppFolder folder = new AppFolder())
            {
                string deleted = folder.Db("deleted.db",
                    "create table Friend(userName text, type integer, certificationFlag integer, imgStatus integer, encodeUserName text, dbContactLocal blob, dbContactOther blob, dbContactRemark blob, dbContactHeadImage blob, dbContactProfile blob, dbContactSocial blob, dbContactChatRoom blob, dbContactBrand blob, isDelete integer)",
                    "insert into Friend values('wxid_bob', 3, 0, 0, null, null, null, null, null, null, null, null, null, 1)",
                    "insert into Friend values('wxid_carol', 3, 0, 0, null, null, null, null, null, null, null, null, null, 1)");
                WeChatManager manager = new WeChatManager(folder.Path);
                LoadWeChatDeletedContactTask task = new LoadWeChatDeletedContactTask((WeChatThreadList)((ISocialAppWeChatManager)manager).Threads, deleted, null, null);
                task.Start();

                Assert.True(task.WaitDone());
                Assert.Equal(new[] { "wxid_bob", "wxid_carol" }, manager.Contacts.Cast<ISocialAppWeChatContactItem>().Select(c => c.WeChatId));
            }
        }

        /// <summary>Where an iOS 10 backup keeps the app's file: by the SHA-1 of its domain and path.</summary>
        private static string BackupFile(string relativePath)
        {
            string name = HashHelper.ComputeSHA1("AppDomain-com.tencent.xin-" + relativePath, Encoding.UTF8, false);
            return name.Substring(0, 2) + "/" + name;
        }
    }
}
