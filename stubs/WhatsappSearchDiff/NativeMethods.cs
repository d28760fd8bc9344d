// Stand-in for the native WhatsappSearchDiff library: the diff of two message databases and its merge are done by SQLite over attached databases, table by table.
using System.Collections.Generic;
using System.Data.SQLite;

namespace WhatsappSearchDiff
{
    public static class NativeMethods
    {
        public static string LogPath { get; private set; }

        public static int SetLogPath(string logPath)
        {
            LogPath = logPath;
            return 0;
        }

        /// <summary>
        /// Adds to output_db the rows of old_db's tables whose rowid new_db no longer has, making
        /// the tables as old_db has them; 0 on success.
        /// </summary>
        public static int GetDiff(string new_db, string old_db, string output_db)
        {
            return Run(output_db, new_db, old_db, (connection, table) =>
            {
                if (!Exists(connection, "main", table))
                {
                    using (SQLiteCommand command = new SQLiteCommand("select sql from old.sqlite_master where name = @name", connection))
                    {
                        command.Parameters.AddWithValue("@name", table);
                        Execute(connection, (string)command.ExecuteScalar());
                    }
                }
                Execute(connection, string.Format("insert or ignore into main.\"{0}\" select * from old.\"{0}\" where rowid not in (select rowid from cur.\"{0}\")", table));
            });
        }

        /// <summary>Puts the rows of diff's tables into msgstore's tables of the same name; 0 on success.</summary>
        public static int InsertIntoMsgstore(string diff, string msgstore)
        {
            return Run(msgstore, msgstore, diff, (connection, table) =>
                Execute(connection, string.Format("insert or ignore into main.\"{0}\" select * from old.\"{0}\"", table)));
        }

        /// <summary>Calls the step for each plain table of "old" that "cur" also holds.</summary>
        private static int Run(string main, string cur, string old, System.Action<SQLiteConnection, string> step)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + main + ";Pooling=False"))
                {
                    connection.Open();
                    Execute(connection, "attach database @db as old", old);
                    if (cur != main)
                    {
                        Execute(connection, "attach database @db as cur", cur);
                    }
                    List<string> tables = new List<string>();
                    using (SQLiteCommand command = new SQLiteCommand("select name from old.sqlite_master where type = 'table' and name not like 'sqlite_%' and sql not like 'CREATE VIRTUAL%'", connection))
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tables.Add(reader.GetString(0));
                        }
                    }
                    using (SQLiteTransaction transaction = connection.BeginTransaction())
                    {
                        foreach (string table in tables)
                        {
                            if (Exists(connection, cur == main ? "main" : "cur", table))
                            {
                                step(connection, table);
                            }
                        }
                        transaction.Commit();
                    }
                }
                return 0;
            }
            catch (SQLiteException e)
            {
                return e.ErrorCode == 0 ? -1 : e.ErrorCode;
            }
        }

        private static bool Exists(SQLiteConnection connection, string schema, string table)
        {
            using (SQLiteCommand command = new SQLiteCommand("select count(*) from " + schema + ".sqlite_master where type = 'table' and name = @name", connection))
            {
                command.Parameters.AddWithValue("@name", table);
                return (long)command.ExecuteScalar() > 0;
            }
        }

        private static void Execute(SQLiteConnection connection, string sql, string db = null)
        {
            using (SQLiteCommand command = new SQLiteCommand(sql, connection))
            {
                if (db != null)
                {
                    command.Parameters.AddWithValue("@db", db);
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
