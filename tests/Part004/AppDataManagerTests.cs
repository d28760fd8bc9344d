using System.IO;
using System.Linq;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.AppData;
using ZALRELIN.Device.AppData.Data.Kik;
using ZALRELIN.Device.AppData.Data.Line;

namespace ZALRELIN.Tests.Part004
{
    public class AppDataManagerTests
    {
        [Fact]
        public void KikLoadsThreadsThenAThreadsMessages()
        {
            using (AppFolder folder = new AppFolder())
            {
                folder.Db(@"databases/kikDatabase.db",
                    "create table chatMetaInfTable(_id integer primary key, bin_id text, sort_order integer)",
                    "create table messagesTable(_id integer primary key, body text, partner_jid text, was_me integer, read_state integer, uid text, timestamp integer, bin_id text, sys_msg text, stat_msg text, stat_user_jid text, content_id text, app_id text)",
                    "create table KIKcontactsTable(_id integer primary key, jid text, display_name text, local_name text, user_name text, is_group integer)",
                    "insert into chatMetaInfTable values(1, 'bob_x@talk.kik.com', 1500000000000)",
                    "insert into KIKcontactsTable values(1, 'bob_x@talk.kik.com', 'Bob', null, 'bob', 0)",
                    "insert into messagesTable values(1, 'hi Bob', 'bob_x@talk.kik.com', 1, 1, 'u1', 1500000000000, 'bob_x@talk.kik.com', null, null, null, null, null)",
                    "insert into messagesTable values(2, 'hi you', 'bob_x@talk.kik.com', 0, 0, 'u2', 1500000060000, 'bob_x@talk.kik.com', null, null, null, null, null)");

                AppDataManager manager = new AppDataManager();
                Assert.True(manager.LoadData(LoadKind.Android, BackupAppKind.Kik, folder.Path, null, null).WaitDone());

                KikThread thread = (KikThread)manager.KikManager.Threads[0];
                Assert.Equal("Bob", thread.ChatName);
                Assert.True(thread.Items.Load(null, null).WaitDone());
                Assert.Equal(new[] { "hi Bob", "hi you" }, thread.Items.Cast<IMsgItem>().Select(m => m.Body));
                Assert.Equal(SmsSendState.Received, thread.Items[1].SendState);
            }
        }

        [Fact]
        public void KikReadsTheAccountFromTheAppFoldersPreferences()
        {
            using (AppFolder folder = new AppFolder())
            {
                folder.Db(@"databases/kikDatabase.db",
                    "create table chatMetaInfTable(_id integer primary key, bin_id text, sort_order integer)",
                    "create table messagesTable(_id integer primary key, body text, partner_jid text, was_me integer, read_state integer, uid text, timestamp integer, bin_id text, sys_msg text, stat_msg text, stat_user_jid text, content_id text, app_id text)",
                    "create table KIKcontactsTable(_id integer primary key, jid text, display_name text, local_name text, user_name text, is_group integer)");
                folder.File(@"shared_prefs/me.KikPreferences.xml", System.Text.Encoding.UTF8.GetBytes(
                    "<map><string name=\"user_profile_username\">me_x</string></map>"));

                KikManager manager = new KikManager(folder.Path);
                Assert.True(manager.Threads.Load(null, null).WaitDone());
                Assert.Equal("me_x", ((KikAccount)manager.Account).UserName);
            }
        }

        [Fact]
        public void LineLoadsThreadsWithTheirMessagesNewestThreadFirst()
        {
            using (AppFolder folder = new AppFolder())
            {
                folder.Db(@"databases/naver_line",
                    "create table chat(chat_id text, type integer, read_message_count integer, last_message text, last_created_time text, last_message_display_time text, chat_name text, message_count integer, owner_mid text)",
                    "create table groups(id text, name text)",
                    "create table chat_history(id integer primary key, chat_id text, from_mid text, content text, created_time text, status integer, read_count integer, attachement_type integer, attachement_local_uri text, parameter text, location_latitude real, location_longitude real)",
                    "insert into chat values('uaaa', 1, 0, 'bye', '1500000100000', null, 'Carol', 2, null)",
                    "insert into chat values('cbbb', 3, 0, 'yo', '1400000000000', null, null, 1, null)",
                    "insert into groups values('cbbb', 'Team')",
                    "insert into chat_history values(1, 'uaaa', 'uaaa', 'hello', '1500000000000', 1, 1, 0, null, null, 0, 0)",
                    "insert into chat_history values(2, 'uaaa', null, 'bye', '1500000100000', 1, 0, 0, null, null, 0, 0)",
                    "insert into chat_history values(3, 'cbbb', 'uzzz', 'yo', '1400000000000', 1, 0, 0, null, null, 0, 0)");

                AppDataManager manager = new AppDataManager();
                Assert.True(manager.LoadData(LoadKind.Android, BackupAppKind.Line, folder.Path, null, null).WaitDone());

                LineThreadList threads = ((LineManager)manager.LineManager).Threads;
                Assert.Equal(new[] { "Carol", "Team" }, threads.Cast<LineThread>().Select(t => t.ChatName));
                LineThread carol = (LineThread)threads[0];
                Assert.Equal(new[] { "hello", "bye" }, carol.Items.Cast<IMsgItem>().Select(m => m.Body));
                Assert.Equal(SmsSendState.Received, carol.Items[0].SendState);
                Assert.Equal(SmsSendState.Sent, carol.Items[1].SendState);
            }
        }

        [Fact]
        public void MissingFolderGivesNoTaskAndEmptyFolderLoadsNothing()
        {
            AppDataManager manager = new AppDataManager();
            Assert.Null(manager.LoadData(LoadKind.Android, BackupAppKind.Kik, Path.Combine(Path.GetTempPath(), "p004-none"), null, null));

            using (AppFolder folder = new AppFolder())
            {
                Assert.True(manager.LoadData(LoadKind.Android, BackupAppKind.Kik, folder.Path, null, null).WaitDone());
                Assert.Empty(manager.KikManager.Threads);
                Assert.True(manager.LoadData(LoadKind.Android, BackupAppKind.Line, folder.Path, null, null).WaitDone());
                Assert.Empty(manager.LineManager.Threads);
            }
        }
    }
}
