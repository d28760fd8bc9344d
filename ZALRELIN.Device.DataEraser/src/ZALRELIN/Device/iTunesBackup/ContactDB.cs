using System;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>
    /// The address book databases of a backup, as the eraser edits them: a person goes with their
    /// multi-values, group memberships and images. A person of a synced store (iCloud) leaves a "deleted"
    /// row in ABPersonChanges under the next change sequence number, so the deletion is synced too; the
    /// number reached is kept in _SqliteDatabaseProperties.
    /// </summary>
    internal class ContactDB : IDisposable
    {
        private const string SequenceKey = "CurrentSequenceNumber";
        private const int DeletedChange = 2;
        private readonly SqliteHelper contacts;
        private readonly SqliteHelper images;
        private readonly Version version;

        public ContactDB(string accountPath, string contactDB, string imageDB, Version version)
        {
            this.contacts = new SqliteHelper(contactDB);
            this.images = File.Exists(imageDB) ? new SqliteHelper(imageDB) : null;
            this.version = version;
        }

        public int GetCurrentSeqNum()
        {
            if (!this.contacts.TableExists("_SqliteDatabaseProperties"))
            {
                return 0;
            }
            object value = this.contacts.ExecuteScalar("select value from _SqliteDatabaseProperties where key = @key", new SQLiteParameter("@key", SequenceKey));
            int number;
            return value != null && int.TryParse(value.ToString(), out number) ? number : 0;
        }

        /// <summary>The deletions of the store's people start after the sequence number: the store must be there.</summary>
        public void BeforeDeliCloudRecord(int storeId, int seqnum)
        {
            if (this.contacts.TableExists("ABStore") && this.contacts.ExecuteIntScalar("select count(*) from ABStore where ROWID = @id", new SQLiteParameter("@id", storeId)) == 0)
            {
                throw new InvalidOperationException("No address book store " + storeId);
            }
        }

        public bool Delete(IContactiCloud contact, int seqnum)
        {
            SQLiteParameter id = new SQLiteParameter("@id", contact.Id);
            if (this.contacts.TableExists("ABMultiValueEntry"))
            {
                this.contacts.ExecuteNonQuery("delete from ABMultiValueEntry where parent_id in (select UID from ABMultiValue where record_id = @id)", id);
            }
            this.contacts.ExecuteNonQuery("delete from ABMultiValue where record_id = @id", id);
            this.contacts.ExecuteNonQuery("delete from ABGroupMembers where member_id = @id", id);
            this.contacts.ExecuteNonQuery("delete from ABPerson where ROWID = @id", id);
            if (contact.StoreId != 0 && this.contacts.TableExists("ABPersonChanges"))
            {
                this.contacts.ExecuteNonQuery("insert into ABPersonChanges(record, type, Sequence_Number, StoreID) values(@id, @type, @seq, @store)",
                    id, new SQLiteParameter("@type", DeletedChange), new SQLiteParameter("@seq", seqnum), new SQLiteParameter("@store", contact.StoreId));
            }
            if (this.images != null)
            {
                foreach (string table in new[] { "ABFullSizeImage", "ABThumbnailImage" })
                {
                    if (this.images.TableExists(table))
                    {
                        this.images.ExecuteNonQuery("delete from " + table + " where record_id = @id", new SQLiteParameter("@id", contact.Id));
                    }
                }
            }
            return true;
        }

        public void EndDeliCloudRecord(int seqnum)
        {
            if (this.contacts.TableExists("_SqliteDatabaseProperties"))
            {
                this.contacts.ExecuteNonQuery("insert or replace into _SqliteDatabaseProperties(key, value) values(@key, @value)",
                    new SQLiteParameter("@key", SequenceKey), new SQLiteParameter("@value", seqnum.ToString()));
            }
        }

        public void Dispose()
        {
            this.contacts.Dispose();
            if (this.images != null)
            {
                this.images.Dispose();
            }
        }
    }
}
