using System.Data.SQLite;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>
    /// The notes of the backup: NoteStore.sqlite from iOS 9 (ZICCLOUDSYNCINGOBJECT rows with a title that
    /// are not marked for deletion; their attachments are rows whose ZNOTE is the note), notes.sqlite before.
    /// </summary>
    internal class NotesManager : BackupDBList<NoteItem, INoteItem>, INotesManager
    {
        public NotesManager(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get { return this.Device.Version.Major >= 9 ? this.Device.BackupDirectoryInfo.NotesDBFullPath_iOS9 : this.Device.BackupDirectoryInfo.NotesDBFullPath; }
        }

        protected override void Read(SqliteHelper db)
        {
            bool iOS9 = this.Device.Version.Major >= 9;
            string sql = iOS9
                ? "select Z_PK as Id, ZTITLE1 as Title from ZICCLOUDSYNCINGOBJECT where ZTITLE1 is not null and ifnull(ZMARKEDFORDELETION, 0) = 0"
                : "select Z_PK as Id, ZTITLE as Title from ZNOTE where ifnull(ZDELETEDFLAG, 0) = 0";
            foreach (NoteRecord record in db.ExecuteDataList<NoteRecord>(sql))
            {
                NoteItem note = new NoteItem(record);
                if (iOS9)
                {
                    foreach (NoteRecord attachment in db.ExecuteDataList<NoteRecord>(
                        "select Z_PK as Id, '' as Title from ZICCLOUDSYNCINGOBJECT where ZNOTE = @id", new SQLiteParameter("@id", record.Id)))
                    {
                        note.Attachments.Add(new NoteAttachment(attachment));
                    }
                }
                this.ListAdd(note);
            }
        }
    }
}
