/*
 * Handles the Notes database layout that EraserNotesDB.GetDB picks for iOS major versions below 9,
 * where notes live in ZNOTE and their bodies in ZNOTEBODY. GetNoteItemiCloudInfo joins a note to
 * its store and account to report a server id, a store name cut from the store's identifier, and
 * whether the account name mentions iCloud. DeleteItem removes one note and its body.
 * RemoveDeletedNotes purges every note flagged ZDELETEDFLAG = 1 together with its bodies. All
 * queries go through the helper inherited from EraserNotesDB.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    /// <summary>
    /// 备忘录数据库
    /// </summary>
    internal class EraserNoteDB8 : EraserNotesDB, IEraserNotesDB
    {
        public EraserNoteDB8(string dbPath, Version version, bool needCheckCreateDB)
            : base(dbPath, version)
        {

        }
        
        /// <summary>
        /// When no row matches or ZEXTERNALSERVERINTID is null, the defaults come back unchanged:
        /// ServerId 0, an empty StoreName and biCloud true.
        /// </summary>
        public NoteItemiCloudInfo GetNoteItemiCloudInfo(INoteItem item)
        {
            NoteItemiCloudInfo noteItem = new NoteItemiCloudInfo();

            string sql = "select a.ZEXTERNALSERVERINTID as serverid, b.ZEXTERNALIDENTIFIER as storeemail, c.ZNAME  as type " +
                "from ZNOTE as a, ZSTORE as b, ZACCOUNT as c where a.ZSTORE = b.Z_PK and b.ZACCOUNT = c.Z_PK and a.Z_PK = @id";

            using (SQLiteDataReader reader = this.helper.ExecuteReader(
                sql,  new SQLiteParameter("@id",item.Id)))
            {
                // The join is restricted to the note's primary key, so normally one row is read. A
                // null server id ends the loop and leaves the other fields at their defaults.
                while (reader.Read())
                {
                    if (reader.IsDBNull(0))
                    {
                        break;
                    }

                    noteItem.ServerId = reader.GetInt32(0);

                    if (!reader.IsDBNull(1))
                    {
                        string sMail = reader.GetString(1);

                        // StoreName is the text before the first '@' and after the last '/'. For
                        // example, "abc/def@x" has '@' at index 7, which gives "abc/def"; the last
                        // '/' is at 3, so the name is "def". Without a '/', LastIndexOf gives -1
                        // and Substring(0) keeps the whole prefix. Without an '@', StoreName stays
                        // empty.
                        int nIdx = sMail.IndexOf('@');
                        if (nIdx >= 0)
                        {
                            string sStore = sMail.Remove(nIdx);

                            nIdx = sStore.LastIndexOf('/');

                            noteItem.StoreName = sStore.Substring(nIdx + 1);
                        }
                    }

                    if (!reader.IsDBNull(2))
                    {
                        // The test is a case-insensitive substring match on the account name, so
                        // "iCloud" and "ICLOUD" both give true. A null ZNAME leaves the default
                        // true.
                        if (reader.GetString(2).ToLower().Contains("icloud"))
                        {
                            noteItem.biCloud = true;
                        }
                        else
                        {
                            noteItem.biCloud = false;
                        }
                    }
                }
            }
            return noteItem;
        }

        /// <summary>
        /// 删除备忘录item
        /// </summary>
        /// <param name="noteItem">备忘录item</param>
        /// <returns>true:成功,false:失败</returns>
        public bool DeleteItem(INoteItem noteItem)
        {
            try
            {
                int resultValue = 0;

                // The same parameter array is passed to both deletes.
                SQLiteParameter[] paras = new SQLiteParameter[] { new SQLiteParameter("@id", noteItem.Id) }; 

                resultValue += this.helper.ExecuteNonQuery("DELETE FROM ZNOTE WHERE Z_PK = @id", paras);
                resultValue += this.helper.ExecuteNonQuery("DELETE FROM ZNOTEBODY WHERE ZOWNER = @id", paras);

                // Success means at least one row went from either table, so a note id that no
                // longer exists returns false. Exceptions are logged and also reported as false.
                return resultValue > 0;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeleteItem failed: ", ex);
                return false;
            }
        }

        /// <summary>
        /// 清除已删除的备忘录
        /// </summary>
        /// <returns>true:成功,false:失败</returns>
        public bool RemoveDeletedNotes()
        {
            string sql = "delete from ZNOTEBODY where ZNOTEBODY.ZOWNER = @id";
            // Here a body is matched to its note by ZOWNER, as in DeleteItem.
            // The deletes run while the reader is still open on the same helper.
            using (SQLiteDataReader reader = this.helper.ExecuteReader(
                "select a.Z_PK from ZNOTE as a, ZNOTEBODY as b where a.Z_PK = b.ZOWNER and a.ZDELETEDFLAG = 1"))
            {
                while (reader.Read())
                {
                    if (!reader.IsDBNull(0))
                    {
                        this.helper.ExecuteNonQuery(
                            sql, new SQLiteParameter("@id", reader.GetInt32(0)));
                    }
                }
            }

            // This delete does not join on ZNOTEBODY, so flagged notes with no body row are
            // removed here as well. There is no try block, so an exception reaches the caller;
            // otherwise the method returns true.
            this.helper.ExecuteNonQuery("delete from ZNOTE where ZDELETEDFLAG = 1");
            return true;
        }

    }


}
