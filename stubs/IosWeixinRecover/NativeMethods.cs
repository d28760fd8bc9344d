// Stand-in for the native IosWeixinRecover library (WeChat iOS deleted messages): SQLite diffs the search index (fts_message.db) against the message store (MM.sqlite); indexed messages the store no longer holds are the deleted ones.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using ZALRELIN.Common;

namespace IosWeixinRecover
{
    public static class NativeMethods
    {
        /// <summary>
        /// Reads infolder's MM.sqlite and fts_message.db and writes outfolder's RecoverIosWeixin.db:
        /// fts_username_id, fts_message_table (each indexed message with isDelete 1 when the chat's
        /// Chat_MD5(user) table has no message of its CreateTime) and recoverid_name_archivefile.
        /// 0 on success.
        /// </summary>
        public static int IosWeixinRevocer1(string infolder, string outfolder, string logfile)
        {
            string mm = Path.Combine(infolder, "MM.sqlite");
            string fts = Path.Combine(infolder, "fts_message.db");
            string output = Path.Combine(outfolder, "RecoverIosWeixin.db");
            if (!File.Exists(mm) || !File.Exists(fts))
            {
                return 1;
            }
            try
            {
                File.Delete(output);
                using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + output + ";Pooling=False"))
                {
                    connection.Open();
                    Execute(connection, "attach database @db as fts", fts);
                    Execute(connection, "attach database @db as mm", mm);
                    Execute(connection, "create table fts_username_id(usernameid integer, UsrName text, isDelete integer)");
                    Execute(connection, "create table fts_message_table(usernameid integer, CreateTime integer, Message text, isDelete integer)");
                    Execute(connection, "create table recoverid_name_archivefile(UsrName text, NickName text)");
                    Execute(connection, "insert into fts_username_id select usernameid, UsrName, 0 from fts.fts_username_id");
                    using (SQLiteTransaction transaction = connection.BeginTransaction())
                    {
                        foreach (string table in Tables(connection, "fts", "fts_message_table%"))
                        {
                            string[] columns = FindColumns(connection, table, "usernameid", "createtime", "message");
                            if (columns != null)
                            {
                                Execute(connection, string.Format("insert into fts_message_table select {0}, {1}, {2}, 0 from fts.\"{3}\"", columns[0], columns[1], columns[2], table));
                            }
                        }
                        MarkDeleted(connection);
                        transaction.Commit();
                    }
                }
                return 0;
            }
            catch (SQLiteException e)
            {
                File.AppendAllText(logfile, "IosWeixinRevocer1: " + e.Message + Environment.NewLine);
                return 2;
            }
        }

        private static void MarkDeleted(SQLiteConnection connection)
        {
            List<string> chats = Tables(connection, "mm", "Chat_%");
            Dictionary<long, string> users = new Dictionary<long, string>();
            using (SQLiteCommand command = new SQLiteCommand("select usernameid, UsrName from fts_username_id", connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    users[reader.GetInt64(0)] = reader.GetString(1);
                }
            }
            foreach (KeyValuePair<long, string> user in users)
            {
                string table = "Chat_" + HashHelper.ComputeMD5(user.Value, Encoding.UTF8, false);
                SQLiteParameter id = new SQLiteParameter("@id", user.Key);
                if (!chats.Contains(table))
                {
                    Execute(connection, "update fts_message_table set isDelete = 1 where usernameid = @id", null, id);
                    Execute(connection, "update fts_username_id set isDelete = 1 where usernameid = @id", null, id);
                }
                else
                {
                    Execute(connection, string.Format("update fts_message_table set isDelete = 1 where usernameid = @id and CreateTime not in (select CreateTime from mm.\"{0}\")", table), null, id);
                }
            }
        }

        /// <summary>The plain tables of the schema named like the pattern (for a full-text index, its content tables).</summary>
        private static List<string> Tables(SQLiteConnection connection, string schema, string pattern)
        {
            List<string> tables = new List<string>();
            using (SQLiteCommand command = new SQLiteCommand("select name from " + schema + ".sqlite_master where type = 'table' and name like @pattern and sql not like 'CREATE VIRTUAL%'", connection))
            {
                command.Parameters.AddWithValue("@pattern", pattern);
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        tables.Add(reader.GetString(0));
                    }
                }
            }
            return tables;
        }

        /// <summary>The first column whose name holds each key, in order; null when one is missing.</summary>
        private static string[] FindColumns(SQLiteConnection connection, string table, params string[] keys)
        {
            string[] found = new string[keys.Length];
            using (SQLiteCommand command = new SQLiteCommand(string.Format("pragma fts.table_info(\"{0}\")", table), connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    string name = reader.GetString(1);
                    int i = Array.FindIndex(keys, k => name.ToLowerInvariant().Contains(k));
                    if (i >= 0 && found[i] == null)
                    {
                        found[i] = "\"" + name + "\"";
                    }
                }
            }
            return Array.IndexOf(found, null) < 0 ? found : null;
        }

        private static void Execute(SQLiteConnection connection, string sql, string db = null, SQLiteParameter parameter = null)
        {
            using (SQLiteCommand command = new SQLiteCommand(sql, connection))
            {
                if (db != null)
                {
                    command.Parameters.AddWithValue("@db", db);
                }
                if (parameter != null)
                {
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
