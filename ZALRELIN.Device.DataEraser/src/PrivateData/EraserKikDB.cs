/*
 * Deletes a Kik chat and everything tied to it from a Kik SQLite database. The join table and its
 * columns are named after entity numbers looked up from Z_PRIMARYKEY, so DeleteThead first loads
 * and caches those numbers, then builds its statements from them. Deletes run from the most
 * dependent rows up to the chat row itself.
 */
using System;
using ZALRELIN.Common.Data;
using System.Data.SQLite;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    class EraserKikDB: IDisposable
    {
        private SqliteHelper helper;
        private string dbPath;

        /// <summary>
        /// Cached entity numbers for the chat and message entities; 0 means not loaded yet.
        /// </summary>
        private int chatSign;
        private int msgSign;

        private const string selectKikSign = "select Z_ENT as id from Z_PRIMARYKEY where Z_NAME = @name";
        private const string selectChatMsg = "select Z_{0}MESSAGES from Z_{1}MESSAGES where Z_{1}CHAT = @chatid";

        private const string deleteAttachmentEx = "delete from ZKIKATTACHMENTEXTRA where ZATTACHMENT in (select Z_PK from ZKIKATTACHMENT where ZMESSAGE in ({0}))";
        private const string deleteAttachment = "delete from ZKIKATTACHMENT where ZMESSAGE in ({0})";
        private const string deleteMsgEx = "delete from ZKIKMESSAGEEXTRA where ZMESSAGE in ({0})";
        private const string deleteMsg = "delete from ZKIKMESSAGE where Z_PK in ({0})";
        private const string deleteMsgChat = "delete from Z_{0}MESSAGES where Z_{0}CHAT = @chatid";
        private const string deleteChatEx = "delete from ZKIKCHATEXTRA where ZCHAT = @chatid";
        private const string deleteChat = "delete from ZKIKCHAT where Z_PK = @chatid";

        public EraserKikDB(string dbpath)
        {
            dbPath = dbpath;

            helper = new SqliteHelper(dbPath);
        }



        #region IDisposable 成员

        public void Dispose()
        {
            if (helper != null)
            {
                helper.Dispose();
            }
        }

        #endregion

        public bool DeleteThead(IKikThread item)
        {
            try
            {
                InitPrimarykey();

                SQLiteParameter chatParam = new SQLiteParameter("@chatid", item.Id);

                // This subquery, holding the same @chatid parameter, selects the chat's message
                // keys and is embedded in the IN (...) clauses below.
                string strSqlMsg = string.Format(selectChatMsg, msgSign, chatSign);

                // Order matters: attachment extras, attachments, message extras, messages, the
                // join rows, chat extras, then the chat. Each subquery still finds its message
                // keys until the join rows are deleted.
                string strSqlExec = string.Format(deleteAttachmentEx, strSqlMsg);
                helper.ExecuteNonQuery(strSqlExec, chatParam);

                strSqlExec = string.Format(deleteAttachment, strSqlMsg);
                helper.ExecuteNonQuery(strSqlExec, chatParam);

                strSqlExec = string.Format(deleteMsgEx, strSqlMsg);
                helper.ExecuteNonQuery(strSqlExec, chatParam);

                strSqlExec = string.Format(deleteMsg, strSqlMsg);
                helper.ExecuteNonQuery(strSqlExec, chatParam);

                strSqlExec = string.Format(deleteMsgChat, chatSign);
                helper.ExecuteNonQuery(strSqlExec, chatParam);

                helper.ExecuteNonQuery(deleteChatEx, chatParam);
                helper.ExecuteNonQuery(deleteChat, chatParam);

                return true;
            }
            catch(Exception ex)
            {
                // An error is logged and returns false; statements that already ran are not undone
                // here.
                Loger.WriteLine("EraserKikDB DeleteThead failed: ", ex);
                return false;
            }
        }

        private void InitPrimarykey()
        {
            // A lookup result of 0 leaves the value at 0, so it is queried again on the next call.
            if (chatSign == 0)
            {
                chatSign = helper.ExecuteIntScalar(selectKikSign, new SQLiteParameter("@name", "KikChat"));
            }

            if (msgSign == 0)
            {
                msgSign = helper.ExecuteIntScalar(selectKikSign, new SQLiteParameter("@name", "KikMessage"));
            }
        }
    }
}
