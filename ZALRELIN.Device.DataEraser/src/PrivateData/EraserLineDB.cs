/*
 * Removes LINE chat threads from a LINE SQLite database through one SqliteHelper that is opened in
 * the constructor and kept until Dispose. DeleteThread first deletes each message of the thread,
 * together with its metadata rows, by the message's integer id. It then deletes the chat, chat
 * metadata and group rows keyed by the thread's UID or Id. All statements are static parameterized
 * strings run on that one helper.
 */
namespace ZALRELIN.Device.DataEraser.PrivateData
{
    using System;
    using System.Data.SQLite;
    using ZALRELIN.Common;
    using ZALRELIN.Common.Data;

    internal class EraserLineDB : IDisposable
    {
        /// <summary>
        /// sqlite 帮助类
        /// </summary>
        private SqliteHelper helper;

        /// <summary>
        /// 数据库文件路径
        /// </summary>
        private string dbPath;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbpath">Context数据库</param>
        public EraserLineDB(string dbpath)
        {
            this.dbPath = dbpath;
            // The helper is opened once here and reused by every delete until Dispose releases it.
            this.helper = new SqliteHelper(this.dbPath);
        }

        #region 删除

        private static string deleteLineMsgAttachment = "delete from ZMESSAGE where ZID = @attachmentid";

        /// <summary>
        /// 删除Line短信
        /// </summary>
        private static string deleteLineMsg = "delete from ZMESSAGE where Z_PK = @id";

        /// <summary>
        /// 删除Line短信
        /// </summary>
        private static string deleteLineMsgMetaData = "delete from ZMESSAGEMETADATA where ZMESSAGE = @id";

        /// <summary>
        /// 删除Line串
        /// </summary>
        private static string deleteLineChat = "delete from ZCHAT where ZMID = @mid";

        /// <summary>
        /// 删除Line串
        /// </summary>
        private static string deleteLineChatMetaData = "delete from ZCHATMETADATA where ZCHAT = @chatid";

        /// <summary>
        /// 删除Line串
        /// </summary>
        private static string deleteLineGroup = "delete from ZGROUP where ZID = @mid";
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            if (this.helper != null)
            {
                this.helper.Dispose();
            }
        }

        /// <summary>
        /// 删除Line串
        /// </summary>
        /// <param name="thread">Line串</param>
        /// <returns>成功为true 失败为false</returns>
        public bool DeleteThread(ILineThread thread)
        {
            // A null thread or a null item list deletes nothing and returns false. An empty item
            // list still deletes the chat rows and returns true.
            if (thread != null && thread.Items != null)
            {
                foreach (ILineMsgItem item in thread.Items)
                {
                    // Messages are deleted first, one by one by their integer Id, before the chat
                    // rows that group them.
                    this.DeleteMsg(item.Id);
                }

                // ZCHAT and ZGROUP rows are matched on thread.UID, while ZCHATMETADATA is matched
                // on the integer thread.Id.
                this.helper.ExecuteNonQuery(deleteLineChat, new SQLiteParameter("@mid", thread.UID));
                this.helper.ExecuteNonQuery(deleteLineChatMetaData, new SQLiteParameter("@chatid", thread.Id));
                this.helper.ExecuteNonQuery(deleteLineGroup, new SQLiteParameter("@mid", thread.UID));
                this.helper.ExecuteNonQuery(deleteLineChat, new SQLiteParameter("@mid", thread.UID));
                // True only means every statement ran. Affected row counts are not checked, and an
                // exception from the helper reaches the caller.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="msgid">信息ID</param>
        /// <returns>true：成功 false：失败</returns>
        private bool DeleteMsg(int msgid)
        {
            // Deletes the message row whose primary key Z_PK equals msgid.
            this.helper.ExecuteNonQuery(
                              deleteLineMsg,
                              new SQLiteParameter("@id", msgid));
            // Deletes the metadata rows whose ZMESSAGE column holds the same message id.
            this.helper.ExecuteNonQuery(
                              deleteLineMsgMetaData,
                              new SQLiteParameter("@id", msgid));
            // Returns true in every case that does not throw.
            return true;
        }
        #endregion
    }
}
