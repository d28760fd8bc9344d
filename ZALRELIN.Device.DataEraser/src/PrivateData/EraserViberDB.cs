/*
 * Deletes Viber conversations from the Viber SQLite store. It removes the conversation row, its
 * role rows, its messages, its phone-number index join rows and the attachment rows of its items.
 * The join table's name embeds the Conversation entity number from Z_PRIMARYKEY, which
 * InitPrimarykey caches in a field on first use; the Member, ABContact and Attachment numbers are
 * cached the same way. All work goes through one SqliteHelper released by Dispose.
 */
using System;
using System.Data.SQLite;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    internal class EraserViberDB : IDisposable
    {
        private SqliteHelper helper;
        private string dbPath;

        // 根据不同的iOS，关联表名不同 [conversation 2016 0705]
        private int conversationSign;
        private int memberSign;
        private int contactSign;
        private int attachmentSign;
        
        #region 获取primary key

        /// <summary>
        /// 获取primary key
        /// </summary>
        private static string selectPrimaryKey = "select Z_ENT from Z_PRIMARYKEY where Z_NAME = @name";
        #endregion

        #region 删除相关


        /// <summary>
        /// 删除Conversation表
        /// </summary>
        private static string deleteChat = "delete from ZCONVERSATION where Z_PK = @chatid";

        /// <summary>
        /// 删除ConversationRole表
        /// </summary>
        private static string deleteChatRole = "delete from ZCONVERSATIONROLE where ZCONVERSATION = @chatid";

        /// <summary>
        /// 删除ViberMessage表
        ///  除了属性和附件可省略。其他必要
        /// </summary>
        private static string deleteChatMsg = "delete from ZVIBERMESSAGE where ZCONVERSATION = @chatid";

        /// <summary>
        /// 删除Z_ConversationPhonenumIndexes
        /// </summary>
        private static string deletePhonenumIndexes = "delete from Z_{0}PHONENUMINDEXES where Z_{0}CONVERSATIONS = @chatid";

        /// <summary>
        /// 删除附件表 
        /// z_PK 改为Z_PK  12-2016 IOS10新增修改
        /// </summary>
        private static string deleteChatAttachment = "delete from ZATTACHMENT where Z_PK = @attachid";
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbpath">Viber数据库</param>
        public EraserViberDB(string dbpath)
        {
            this.dbPath = dbpath;
            this.helper = new SqliteHelper(this.dbPath);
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

        #region 删除功能，完全删除会话内容和会话

        /// <summary>
        /// 删除串
        /// </summary>
        /// <param name="thread">串</param>
        /// <returns>成功true，失败false</returns>
        public bool DeleteThread(IViberThread thread)
        {
            try
            {
                // InitPrimarykey runs before the null check. If it throws, the exception is logged
                // and the method returns false.
                this.InitPrimarykey();
                // A null thread deletes nothing and still returns true.
                if (thread != null)
                {
                    //删除Conversation表
                    this.helper.ExecuteNonQuery(
                        deleteChat, new SQLiteParameter("@chatid", thread.Id));

                    //删除ConversationRole表
                    this.helper.ExecuteNonQuery(
                        deleteChatRole, new SQLiteParameter("@chatid", thread.Id));

                    //删除ViberMessage表
                    this.helper.ExecuteNonQuery(
                      deleteChatMsg, new SQLiteParameter("@chatid", thread.Id));
                    // 删除Z_ConversationXXXX表
                    string sql = String.Format(deletePhonenumIndexes, this.conversationSign);
                    // The cached number fills both placeholders. For example, conversationSign 3
                    // gives "delete from Z_3PHONENUMINDEXES where Z_3CONVERSATIONS = @chatid".
                    this.helper.ExecuteNonQuery(
                        sql, new SQLiteParameter("@chatid", thread.Id));

                    // 删除附件表
                    foreach (IViberMsgItem item in thread.Items)
                    {
                        // Items with null or empty attachment lists are skipped. Each attachment
                        // row is deleted by its primary key. A null Items list throws and is
                        // reported as false.
                        if (item.Attachments != null && item.Attachments.Count > 0)
                        {
                            foreach (IAttachment attach in item.Attachments)
                            {
                                this.helper.ExecuteNonQuery(
                                  deleteChatAttachment, new SQLiteParameter("@attachid", attach.Id));
                            }
                        }
                    }
                }

                // True means no statement threw. Row counts are not checked, and no transaction
                // wraps the deletes.
                return true;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("EraserViberDB DeleteThread failed: ", ex);
                return false;
            }
        }

        /// <summary>
        /// 初始化Primary Key对应的表名信息
        /// </summary>
        private void InitPrimarykey()
        {
            // 初始化 conversationSign
            if (this.conversationSign <= 0)
            {
                // The fields start at 0, so the first call queries them. A value above 0 is kept
                // and not queried again, while 0 or less is looked up again on the next call.
                this.conversationSign = this.helper.ExecuteIntScalar(
                    selectPrimaryKey,
                    new SQLiteParameter("@name", "Conversation"));
            }

            // 初始化 memberSign
            if (this.memberSign <= 0)
            {
                this.memberSign = this.helper.ExecuteIntScalar(
                    selectPrimaryKey,
                    new SQLiteParameter("@name", "Member"));
            }

            // 初始化 contactSign
            if (this.contactSign <= 0)
            {
                this.contactSign = this.helper.ExecuteIntScalar(
                    selectPrimaryKey,
                    new SQLiteParameter("@name", "ABContact"));
            }

            // 初始化 attachmentSign
            if (this.attachmentSign <= 0)
            {
                this.attachmentSign = this.helper.ExecuteIntScalar(
                    selectPrimaryKey,
                    new SQLiteParameter("@name", "Attachment"));
            }
        }
        #endregion
    }
}
