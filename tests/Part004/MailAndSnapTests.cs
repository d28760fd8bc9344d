using System.Linq;
using System.Text;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.AppData;
using ZALRELIN.Device.AppData.Data.Gmail;
using ZALRELIN.Device.AppData.Data.Snapchat;

namespace ZALRELIN.Tests.Part004
{
    public class MailAndSnapTests
    {
        [Fact]
        public void GmailLoadsThreadsWithMessagesAndTheirFolder()
        {
            using (AppFolder folder = new AppFolder())
            {
                folder.Db(@"databases/bigTopDataDB.1",
                    "create table account(email text)",
                    "create table items(row_id integer primary key, thread_id text, subject text, snippet text, from_name text, from_email text, labels text, timestamp integer)",
                    "create table item_messages(row_id integer primary key, items_row_id integer, message_id text, from_name text, from_email text, to_email text, body text, body_html text, timestamp integer, is_read integer)",
                    "insert into account values('me@example.com')",
                    "insert into items values(1, 't1', 'Lunch', 'Noon?', 'Dan', 'dan@example.com', '^i,^t', 1500000000000)",
                    "insert into items values(2, 't2', 'Old', null, null, 'eve@example.com', '^k', 1400000000000)",
                    "insert into item_messages values(1, 1, 'm1', 'Dan', 'dan@example.com', 'me@example.com', 'Noon?', null, 1499999000000, 1)",
                    "insert into item_messages values(2, 1, 'm2', 'Me', 'me@example.com', 'dan@example.com', 'Sure', null, 1500000000000, 1)",
                    "insert into item_messages values(3, 2, 'm3', null, null, 'me@example.com', null, null, 1400000000000, 0)");

                AppDataManager manager = new AppDataManager();
                Assert.True(manager.LoadData(LoadKind.Android, BackupAppKind.Gmail, folder.Path, null, null).WaitDone());

                GmailThreadList threads = ((GmailManager)manager.GmailManager).Threads;
                GmailThread lunch = threads.Find("t1");
                Assert.Equal("Dan", lunch.ChatName);
                Assert.True(lunch.IsStarred);
                Assert.Equal(GmailViewType.Inbox, lunch.ViewType);
                Assert.Equal(new[] { "Noon?", "Sure" }, lunch.Items.Cast<IMsgItem>().Select(m => m.Body));
                Assert.Equal(SmsSendState.Sent, lunch.Items[1].SendState);
                GmailThread old = threads.Find("t2");
                Assert.Equal(GmailViewType.Trash, old.ViewType);
                Assert.Equal("eve@example.com", old.Items[0].Body);
            }
        }

        [Fact]
        public void SnapchatLoadsConversationsWithTheirTextMessages()
        {
            using (AppFolder folder = new AppFolder())
            {
                string db = folder.Db(@"databases/arroyo.db",
                    "create table required_values(key text, value text)",
                    "create table user_conversation(client_conversation_id text, user_id text)",
                    "create table conversation_message(client_conversation_id text, client_message_id integer, sender_id text, content_type integer, message_content blob, creation_timestamp integer, read_timestamp integer)",
                    "insert into required_values values('USERID', 'me-id')",
                    "insert into user_conversation values('c1', 'me-id')",
                    "insert into user_conversation values('c1', 'friend-id')");
                Insert(db, "c1", 1, "friend-id", "hey there", 1500000000000);
                Insert(db, "c1", 2, "me-id", "hi!", 1500000060000);

                AppDataManager manager = new AppDataManager();
                Assert.True(manager.LoadData(LoadKind.Android, BackupAppKind.Snapchat, folder.Path, null, null).WaitDone());

                SnapchatThread thread = ((SnapchatManager)manager.SnapchatManager).Threads.Find("c1");
                Assert.Equal("friend-id", thread.DisplayName);
                Assert.Equal(new[] { "hey there", "hi!" }, thread.Items.Cast<IMsgItem>().Select(m => m.Body));
                Assert.True(((SnapchatItem)thread.Items[0]).IsIncoming);
                Assert.False(((SnapchatItem)thread.Items[1]).IsIncoming);
            }
        }

        /// <summary>A text message: the text in field 1 of 2 of 4 of 4 of the content.</summary>
        private static void Insert(string db, string conversation, int id, string sender, string text, long time)
        {
            byte[] content = Field(4, Field(4, Field(2, Field(1, Encoding.UTF8.GetBytes(text)))));
            using (var connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + db + ";Pooling=False"))
            using (var command = new System.Data.SQLite.SQLiteCommand("insert into conversation_message values(@c, @id, @s, 1, @b, @t, 0)", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("@c", conversation);
                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@s", sender);
                command.Parameters.AddWithValue("@b", content);
                command.Parameters.AddWithValue("@t", time);
                command.ExecuteNonQuery();
            }
        }

        private static byte[] Field(int number, byte[] value)
        {
            return new[] { (byte)(number << 3 | 2), (byte)value.Length }.Concat(value).ToArray();
        }
    }
}
