/*
 * Erases SMS threads and attachments from the Messages SQLite database, choosing statements by the
 * iOS major version given to the constructor. Before any instance exists, the static constructor
 * registers three scalar SQL functions (read, delete_attachment_path and
 * before_delete_attachment_path) so that SQL which calls those names can run on this connection.
 * Threads on iOS 6 and later are removed across the attachment, join, message and chat tables.
 * Earlier versions use msg_group and message. Attachments are not deleted but get a new guid and,
 * from iOS 7, a zero byte count.
 */
namespace ZALRELIN.Device.DataEraser.PrivateData
{
    using System;
    using System.Data.SQLite;
    using ZALRELIN.Common;
    using ZALRELIN.Common.Data;

    /// <summary>
    /// 短信数据库
    /// </summary>
    internal class EraserSmsDB : IDisposable
    {
        static EraserSmsDB()
        {
            // Function registration is process-wide in System.Data.SQLite. It happens once through
            // the static constructor, under SqliteHelper's shared lock.
            lock (SqliteHelper.SyncRoot)
            {
                SQLiteFunctionHelper.SafeRegisterFunction(typeof(read));
                SQLiteFunctionHelper.SafeRegisterFunction(typeof(delete_attachment_path));
                SQLiteFunctionHelper.SafeRegisterFunction(typeof(before_delete_attachment_path));
            }
        }

        private string dbPath;
        private SqliteHelper helper;
        private Version iosVer;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbPath">数据库文件路径</param>
        /// <param name="iosVer">iOS版本号</param>
        public EraserSmsDB(string dbPath, Version iosVer)
        {
            this.dbPath = dbPath;
            this.iosVer = iosVer;
            this.helper = new SqliteHelper(dbPath);
        }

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

        #endregion


        /// <summary>
        /// Scalar function returning its single argument as an int. Without an argument it returns
        /// the constant 33.
        /// </summary>
        [SQLiteFunctionAttribute(Name = "read", Arguments = 1, FuncType = FunctionType.Scalar)]
        public class read : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args.Length < 1)
                {
                    return 33; 
                }

                return Convert.ToInt32(args[0]);
            }
        }

        [SQLiteFunctionAttribute(Name = "delete_attachment_path", Arguments = 1, FuncType = FunctionType.Scalar)]
        public class delete_attachment_path : SQLiteFunction
        {

            /// <summary>
            /// Echoes its argument as a string, so "a.jpg" gives "a.jpg". Without an argument it
            /// gives an empty string.
            /// </summary>
            public override object Invoke(object[] args)
            {
                if (args.Length < 1)
                {
                    return String.Empty;
                }

                return Convert.ToString(args[0]);
            }

            // 空函数，不做什么，为了用这个函数触犯触发器
        }

        [SQLiteFunctionAttribute(Name = "before_delete_attachment_path", Arguments = 2, FuncType = FunctionType.Scalar)]
        public class before_delete_attachment_path : SQLiteFunction
        {

            /// <summary>
            /// Takes a byte count and a path. It returns false when the count is zero, negative or
            /// not convertible, or when the path text is empty; otherwise it returns true. For
            /// example, (1024, "a.jpg") gives true and (0, "a.jpg") gives false. A null path throws
            /// inside the try and also gives false.
            /// </summary>
            public override object Invoke(object[] args)
            {
                bool good = true;
                if (args.Length < 2)
                {
                    return false;
                }
                try
                {
                    int total_bytes = Convert.ToInt32(args[0]);
                    if (String.IsNullOrEmpty(args[1].ToString())
                        || total_bytes <= 0)
                    {
                        good = false;
                    }
                }
                catch
                {
                    good = false;
                }
                return good;
            }

        }

        /// <summary>
        /// 删除图片附件
        /// </summary>
        /// <param name="item">图片附件</param>
        /// <returns>成功为true,失败为false</returns>
        public bool DeleteAttachmete(IAttachment item)
        {
            // Returns true in every case. A null item, or iOS 5 and below, changes nothing.
            if (item != null)
            {
                if (this.iosVer.Major > 5)
                {
                    // The attachment row gets a fresh random guid in GuidHelper.ToUUIDString's
                    // form. From iOS 7, total_bytes is also set to 0.
                    if (this.iosVer.Major == 6)
                    {
                        this.helper.ExecuteNonQuery(
                            "update attachment set guid = @guid where ROWID = @id",
                            new SQLiteParameter("@guid", GuidHelper.ToUUIDString(Guid.NewGuid())),
                            new SQLiteParameter("@id", item.Id));
                    }
                    else
                    {
                        this.helper.ExecuteNonQuery(
                            "update attachment set guid = @guid, total_bytes = 0 where ROWID = @id",
                            new SQLiteParameter("@guid", GuidHelper.ToUUIDString(Guid.NewGuid())),
                            new SQLiteParameter("@id", item.Id));
                    }
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// 删除一个串
        /// </summary>
        /// <param name="item">短信串</param>
        /// <returns>成功为true,失败为false</returns>
        public bool DeleteThread(ISmsThread item)
        {
            bool good = true;
            // A null thread deletes nothing and returns true.
            if (item != null)
            {
                // Major version 6 and later has the chat and join tables, so those statements are
                // used. Anything lower uses msg_group.
                if (this.iosVer.Major >= 6)
                {
                    return this.DeletedThreadiOS6(item);
                }

                return this.DeletedThreadiOS5(item);
            }

            return good;
        }

        private bool DeletedThreadiOS6(ISmsThread item)
        {
            try
            {
                // The attachment, attachment-join and message deletes find their rows through
                // chat_message_join. They must therefore run before this chat's chat_message_join
                // rows are deleted, and the chat row itself goes last.
                string sqlDelAttachment = "delete from attachment where ROWID in (select attachment_id from " +
                    " message_attachment_join where message_id in (select message_id from chat_message_join where chat_id = @id))";
                string sqlMsgAttachment = "delete from message_attachment_join where message_id in (select message_id from chat_message_join where chat_id = @id)";
                string sqlConMessage = "delete from message where ROWID in (select message_id from chat_message_join where chat_id = @id)";
                string sqlChatMsg = "delete from chat_message_join where chat_id = @id";
                string sqlChatHandle = "delete from chat_handle_join where chat_id = @id";
                string sqlChat = "delete from chat where ROWID = @id";

                // One parameter object holding the chat ROWID serves all six statements.
                SQLiteParameter par = new SQLiteParameter("@id", item.Id);

                //删除附件
                this.helper.ExecuteNonQuery(sqlDelAttachment, par);

                //删除message_attachment_join
                this.helper.ExecuteNonQuery(sqlMsgAttachment, par);

                //删除消息记录
                this.helper.ExecuteNonQuery(sqlConMessage, par);

                //删除chat_message_join消息记录
                this.helper.ExecuteNonQuery(sqlChatMsg, par);

                //删除chat_handle_join
                this.helper.ExecuteNonQuery(sqlChatHandle, par);

                //删除chat
                this.helper.ExecuteNonQuery(sqlChat, par);
                // No transaction is opened here. If a later statement throws, the earlier deletes
                // stay done and the method returns false.
                return true;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeletedThreadiOS6 failed: ", ex);
                return false;
            }
        }

        private bool DeletedThreadiOS5(ISmsThread item)
        {
            try
            {
                // The group row and its messages are matched by the same id, through ROWID and
                // group_id respectively.
                this.helper.ExecuteNonQuery(
                    "delete from msg_group where ROWID = @id",
                    new SQLiteParameter("@id", item.Id));

                this.helper.ExecuteNonQuery(
                    "delete from message where group_id = @id",
                    new SQLiteParameter("@id", item.Id));

                return true;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DeletedThreadiOS5 failed: ", ex);
                return false;
            }
        }
    }
}
