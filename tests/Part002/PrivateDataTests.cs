using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.DataEraser;
using ZALRELIN.Device.DataEraser.Common;
using ZALRELIN.Device.DataEraser.CustomWipe;
using ZALRELIN.Device.DataEraser.PrivateData;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.iTunesBackup;

namespace ZALRELIN.Tests.Part002
{
    // The stand-in phones are named by one process-wide setting, and the eraser scrubs in one temp folder.
    [Collection("DeviceManager")]
    public class PrivateDataTests
    {
        private const PrivateCategory Loaded = PrivateCategory.Messages | PrivateCategory.Contacts | PrivateCategory.CallHistory
            | PrivateCategory.Notes | PrivateCategory.SafariBookmark | PrivateCategory.BrowserHistory;

        private static IWipeManager BackUpAndLoad(StandInIPhone iphone, List<PrivateCategory> found)
        {
            IWipeManager wipe = DataEraserManager.GetWipeManager(iphone.Phone, iphone.WorkDir);
            Assert.True(wipe.BackupCustomPrivate(Loaded, (category, file) => found.Add(category), null, null).WaitDone());
            Assert.True(wipe.LoadCustomPrivate(Loaded, null, null).WaitDone());
            return wipe;
        }

        [Fact]
        public void BackupAndLoadListsThePrivateDataByCategory()
        {
            using (StandInIPhone iphone = new StandInIPhone())
            {
                List<PrivateCategory> found = new List<PrivateCategory>();
                IWipeManager wipe = BackUpAndLoad(iphone, found);

                Assert.Contains(PrivateCategory.Messages, found);
                Assert.Contains(PrivateCategory.CallHistory, found);
                Assert.Equal(new[] { "Ann", "Bob" }, wipe.SmsManager.Threads.Cast<ISmsThread>().Select(t => t.ChatName));
                Assert.Equal(2, wipe.SmsManager.Threads.Cast<ISmsThread>().Last().MessageCount);
                Assert.Equal(new[] { "Ann Lee", "Bob Ray" }, wipe.ContactManager.Contacts.Cast<IContact>().Select(c => c.FullName));
                Assert.Equal(new[] { "+100", "+200" }, wipe.CallManager.CallLog.Cast<ICallItem>().Select(c => c.Number));
                Assert.Equal(new[] { "Shopping" }, ((IEnumerable<INoteItem>)wipe.NotesManager).Select(n => n.Title));
                Assert.Equal(new[] { "Example" }, wipe.BrowserMarkManager.Bookmarks.Cast<IBookmark>().Select(b => b.Title));
                Assert.Equal(new[] { "http://example.org/a" }, wipe.BrowserHistoryManager.Histories.Cast<IBrowserHistory>().Select(h => h.Url));
            }
        }

        [Fact]
        public void ErasingChosenSmsAndCallsRemovesTheirRowsAndKeepsTheManifestTrue()
        {
            using (StandInIPhone iphone = new StandInIPhone())
            {
                IWipeManager wipe = BackUpAndLoad(iphone, new List<PrivateCategory>());
                ISmsThread bob = wipe.SmsManager.Threads.Cast<ISmsThread>().Single(t => t.ChatName == "Bob");
                ICallItem missed = wipe.CallManager.CallLog.Cast<ICallItem>().Single(c => c.Number == "+200");

                Assert.True(wipe.EraserCustomPrivate(PrivateCategory.Messages, new[] { bob }, null, null).WaitDone());
                Assert.True(wipe.EraserCustomPrivate(PrivateCategory.CallHistory, new[] { missed }, null, null).WaitDone());
                Assert.True(wipe.RestoreCustomPrivate(PrivateCategory.Messages | PrivateCategory.CallHistory, null, null).WaitDone());

                // On the phone: Bob's thread and messages and the missed call are gone, the rest stays.
                string sms = BackupService.GetFilePath(iphone.Backup, BackupService.GetBackupFileId("HomeDomain", "Library/SMS/sms.db"));
                string calls = BackupService.GetFilePath(iphone.Backup, BackupService.GetBackupFileId("HomeDomain", "Library/CallHistoryDB/CallHistory.storedata"));
                Assert.Equal(1, StandInIPhone.Count(sms, "select count(*) from chat"));
                Assert.Equal(1, StandInIPhone.Count(sms, "select count(*) from message"));
                Assert.Equal(1, StandInIPhone.Count(sms, "select count(*) from message where text = 'hello Ann'"));
                Assert.Equal(1, StandInIPhone.Count(calls, "select count(*) from ZCALLRECORD where ZADDRESS = '+100'"));
                Assert.Equal(0, StandInIPhone.Count(calls, "select count(*) from ZCALLRECORD where ZADDRESS = '+200'"));

                // The phone's Manifest.db tells the size and SHA-1 of the databases as they are now.
                Dictionary<string, MBFileRecord> records = MbdbFileHelper.SearchMbdbFiles(Path.Combine(iphone.Backup, "Manifest.db"), null);
                foreach (string file in new[] { sms, calls })
                {
                    MBFileRecord record = records[Path.GetFileName(file)];
                    Assert.Equal(new FileInfo(file).Length, record.FileLength);
                    Assert.Equal(ZALRELIN.Common.HashHelper.ComputeFileSHA1(file, true), record.DataHash);
                }
            }
        }

        [Fact]
        public void ACancelBeforeThePrivateBackupOrEraseBeginsStopsIt()
        {
            using (StandInIPhone iphone = new StandInIPhone())
            {
                WipeDevice wipe = (WipeDevice)DataEraserManager.GetWipeManager(iphone.Phone, iphone.WorkDir);
                string folder = wipe.BackupDirectoryInfo.FullName;
                CustomPrivateBackupTask backup = new CustomPrivateBackupTask(wipe, folder, Loaded, null, null, null);
                backup.Cancel();
                Assert.False(backup.WaitDone());

                BackUpAndLoad(iphone, new List<PrivateCategory>());
                EraserPrivateTask erase = new EraserPrivateTask(wipe, PrivateCategory.Messages, wipe.SmsManager.Threads.Cast<ISmsThread>().ToArray(), folder, null, null);
                erase.Cancel();
                Assert.False(erase.WaitDone());
                Assert.Equal(2, StandInIPhone.Count(wipe.BackupDirectoryInfo.SMSDBFullPath, "select count(*) from chat"));
            }
        }

        [Fact]
        public void ABackupFileLyingFlatInTheFolderKeepsItsRecord()
        {
            string folder = Path.Combine(Path.GetTempPath(), "p002-flat-" + System.Guid.NewGuid().ToString("N"));
            MBFileRecord record = new MBFileRecord { Key = "3d0d7e5fb2ce288813306e4d4636395e047a3d28" };
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, record.Key), "db");
            try
            {
                EraserData data = new EraserData(folder, record);
                Assert.Equal(Path.Combine(folder, record.Key), data.FilePath);
                Assert.Same(record, data.EraserRecord);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ErasingAKikChatRemovesTheExtrasOfItsOwnMessagesOnly()
        {
            string db = Path.Combine(Path.GetTempPath(), "p002-kik-" + System.Guid.NewGuid().ToString("N") + ".sqlite");
            StandInIPhone.Sql(db, "create table Z_PRIMARYKEY (Z_ENT integer, Z_NAME text); insert into Z_PRIMARYKEY values (2, 'KikChat'), (5, 'KikMessage');" +
                "create table ZKIKCHAT (Z_PK integer primary key); create table ZKIKCHATEXTRA (Z_PK integer primary key, ZCHAT integer);" +
                "create table ZKIKMESSAGE (Z_PK integer primary key); create table ZKIKMESSAGEEXTRA (Z_PK integer primary key, ZMESSAGE integer);" +
                "create table ZKIKATTACHMENT (Z_PK integer primary key, ZMESSAGE integer); create table ZKIKATTACHMENTEXTRA (Z_PK integer primary key, ZATTACHMENT integer);" +
                "create table Z_2MESSAGES (Z_2CHAT integer, Z_5MESSAGES integer);" +
                "insert into ZKIKCHAT values (1), (2); insert into ZKIKMESSAGE values (1), (2); insert into Z_2MESSAGES values (1, 1), (2, 2);" +
                "insert into ZKIKMESSAGEEXTRA values (1, 2), (2, 1)");
            try
            {
                using (EraserKikDB kik = new EraserKikDB(db))
                {
                    Assert.True(kik.DeleteThead(new ChatThread(null, new ChatThreadRecord { Id = 1 })));
                }
                // Chat 1's message 1 loses its extra row; chat 2's message keeps its own.
                Assert.Equal(1, StandInIPhone.Count(db, "select count(*) from ZKIKMESSAGEEXTRA"));
                Assert.Equal(2, StandInIPhone.Count(db, "select ZMESSAGE from ZKIKMESSAGEEXTRA"));
            }
            finally
            {
                File.Delete(db);
            }
        }

        [Fact]
        public void RemovingDeletedNotesRemovesTheirOwnBodiesOnly()
        {
            string db = Path.Combine(Path.GetTempPath(), "p002-notes-" + System.Guid.NewGuid().ToString("N") + ".sqlite");
            StandInIPhone.Sql(db, "create table ZNOTE (Z_PK integer primary key, ZDELETEDFLAG integer); create table ZNOTEBODY (Z_PK integer primary key, ZOWNER integer);" +
                "insert into ZNOTE values (1, 0), (2, 1); insert into ZNOTEBODY values (1, 2), (2, 1)");
            try
            {
                using (EraserNoteDB8 notes = new EraserNoteDB8(db, new System.Version(8, 4), false))
                {
                    Assert.True(notes.RemoveDeletedNotes());
                }
                // Note 2 was deleted: it and its body go, note 1 keeps its body.
                Assert.Equal(1, StandInIPhone.Count(db, "select count(*) from ZNOTE"));
                Assert.Equal(1, StandInIPhone.Count(db, "select count(*) from ZNOTEBODY"));
                Assert.Equal(1, StandInIPhone.Count(db, "select ZOWNER from ZNOTEBODY"));
            }
            finally
            {
                File.Delete(db);
            }
        }

        [Fact]
        public void ErasingAChosenReminderRemovesItFromTheCalendarStore()
        {
            using (StandInIPhone iphone = new StandInIPhone())
            {
                iphone.Add("HomeDomain", "Library/Calendar/Calendar.sqlitedb",
                    "create table CalendarItem (ROWID integer primary key, summary text, entity_type integer);" +
                    "insert into CalendarItem values (1, 'Buy milk', 3), (2, 'Call Ann', 3)");
                IWipeManager wipe = DataEraserManager.GetWipeManager(iphone.Phone, iphone.WorkDir);
                Assert.True(wipe.BackupCustomPrivate(PrivateCategory.Reminder, null, null, null).WaitDone());
                Assert.True(wipe.LoadCustomPrivate(PrivateCategory.Reminder, null, null).WaitDone());
                IReminder milk = wipe.ReminderManager.Reminders.Cast<IReminder>().Single(r => r.Description == "Buy milk");

                Assert.True(wipe.EraserCustomPrivate(PrivateCategory.Reminder, new[] { milk }, null, null).WaitDone());
                Assert.True(wipe.RestoreCustomPrivate(PrivateCategory.Reminder, null, null).WaitDone());

                string calendar = BackupService.GetFilePath(iphone.Backup, BackupService.GetBackupFileId("HomeDomain", "Library/Calendar/Calendar.sqlitedb"));
                Assert.Equal(new long[] { 0, 1 }, new[] { "Buy milk", "Call Ann" }.Select(r => StandInIPhone.Count(calendar, "select count(*) from CalendarItem where summary = '" + r + "'")));
            }
        }
    }
}
