using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Reflection;

namespace ZALRELIN.Common.Data
{
    /// <summary>
    /// One SQLite database file behind one connection, opened on first use and kept open until
    /// Close or Dispose. The ExecuteData* methods map each row to a new T: a column fills the
    /// field or property of T with the same name (any case); NULL leaves the member as it is.
    /// </summary>
    public class SqliteHelper : IDisposable
    {
        /// <summary>Callers hold it while changing SQLite's process-wide state (functions).</summary>
        public static readonly object SyncRoot = new object();

        // Column name to member, per row type; ExecuteDataListWithNoCache builds its own.
        private static readonly Dictionary<Type, Dictionary<string, MemberInfo>> memberCache =
            new Dictionary<Type, Dictionary<string, MemberInfo>>();

        private readonly string connectionString;
        private readonly SQLiteConnectionFlags flags;
        private readonly SQLiteDateFormats dateFormat;
        private readonly DateTimeKind dateTimeKind;
        private SQLiteConnection connection;

        public SqliteHelper(string dbPath)
            : this(dbPath, SQLiteDateFormats.Default)
        {
        }

        public SqliteHelper(string dbPath, SQLiteDateFormats dateFormat)
            : this(dbPath, dateFormat, DateTimeKind.Unspecified, SQLiteJournalModeEnum.Default, SQLiteConnection.DefaultFlags)
        {
        }

        public SqliteHelper(string dbPath, SQLiteDateFormats dateFormat, DateTimeKind dateTimeKind,
            SQLiteJournalModeEnum journalMode, SQLiteConnectionFlags flags)
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = dbPath;
            builder.DateTimeFormat = dateFormat;
            builder.DateTimeKind = dateTimeKind;
            if (journalMode != SQLiteJournalModeEnum.Default)
            {
                builder.JournalMode = journalMode;
            }
            this.connectionString = builder.ToString();
            this.flags = flags;
            this.dateFormat = dateFormat;
            this.dateTimeKind = dateTimeKind;
        }

        public void Open()
        {
            if (connection == null)
            {
                connection = new SQLiteConnection(connectionString);
                connection.Flags = flags;
            }
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
        }

        public void Close()
        {
            if (connection != null)
            {
                connection.Close();
            }
        }

        public void Dispose()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }

        public int ExecuteNonQuery(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = CreateCommand(sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = CreateCommand(sql, parameters))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>The first column of the first row as a number; 0 when there is no row or it is NULL.</summary>
        public int ExecuteIntScalar(string sql, params SQLiteParameter[] parameters)
        {
            object value = ExecuteScalar(sql, parameters);
            return value == null || value is DBNull ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The first column of the first row as text; null when there is no row or it is NULL.</summary>
        public string ExecuteStringScalar(string sql, params SQLiteParameter[] parameters)
        {
            object value = ExecuteScalar(sql, parameters);
            return value == null || value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The reader stays valid while this helper is open; the caller disposes it.</summary>
        public SQLiteDataReader ExecuteReader(string sql, params SQLiteParameter[] parameters)
        {
            SQLiteCommand command = CreateCommand(sql, parameters);
            return command.ExecuteReader();
        }

        public DataTable ExecuteDataTable(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = CreateCommand(sql, parameters))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>The first column of every row; NULL gives default(T).</summary>
        public List<T> ExecuteList<T>(string sql, params SQLiteParameter[] parameters)
        {
            List<T> list = new List<T>();
            using (SQLiteDataReader reader = ExecuteReader(sql, parameters))
            {
                while (reader.Read())
                {
                    list.Add(reader.IsDBNull(0) ? default(T) : (T)ConvertValue(ReadValue(reader, 0), typeof(T)));
                }
            }
            return list;
        }

        public List<int> ExecuteIntList(string sql, params SQLiteParameter[] parameters)
        {
            return ExecuteList<int>(sql, parameters);
        }

        public bool TableExists(string tableName)
        {
            return ExecuteIntScalar("select count(*) from sqlite_master where type = 'table' and name = @name",
                new SQLiteParameter("@name", tableName)) > 0;
        }

        public List<T> ExecuteDataList<T>(string sql, params SQLiteParameter[] parameters)
        {
            return new List<T>(ReadRows<T>(sql, parameters, true));
        }

        /// <summary>As ExecuteDataList, but finds T's members anew instead of from the shared map.</summary>
        public List<T> ExecuteDataListWithNoCache<T>(string sql, params SQLiteParameter[] parameters)
        {
            return new List<T>(ReadRows<T>(sql, parameters, false));
        }

        /// <summary>Rows are read as the caller walks the sequence.</summary>
        public IEnumerable<T> ExecuteDataReader<T>(string sql, params SQLiteParameter[] parameters)
        {
            return ReadRows<T>(sql, parameters, true);
        }

        /// <summary>The first row, or default(T) when there is none.</summary>
        public T ExecuteDataItem<T>(string sql, params SQLiteParameter[] parameters)
        {
            foreach (T item in ReadRows<T>(sql, parameters, true))
            {
                return item;
            }
            return default(T);
        }

        private SQLiteCommand CreateCommand(string sql, SQLiteParameter[] parameters)
        {
            Open();
            SQLiteCommand command = new SQLiteCommand(sql, connection);
            if (parameters != null)
            {
                foreach (SQLiteParameter parameter in parameters)
                {
                    if (parameter != null)
                    {
                        command.Parameters.Add(parameter);
                    }
                }
            }
            return command;
        }

        private IEnumerable<T> ReadRows<T>(string sql, SQLiteParameter[] parameters, bool cached)
        {
            Dictionary<string, MemberInfo> members = cached ? GetCachedMembers(typeof(T)) : GetMembers(typeof(T));
            using (SQLiteDataReader reader = ExecuteReader(sql, parameters))
            {
                MemberInfo[] columns = new MemberInfo[reader.FieldCount];
                for (int i = 0; i < columns.Length; i++)
                {
                    members.TryGetValue(reader.GetName(i), out columns[i]);
                }
                while (reader.Read())
                {
                    object item = Activator.CreateInstance(typeof(T), true);
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (columns[i] == null || reader.IsDBNull(i))
                        {
                            continue;
                        }
                        FieldInfo field = columns[i] as FieldInfo;
                        if (field != null)
                        {
                            field.SetValue(item, ConvertValue(ReadValue(reader, i), field.FieldType));
                        }
                        else
                        {
                            PropertyInfo property = (PropertyInfo)columns[i];
                            property.SetValue(item, ConvertValue(ReadValue(reader, i), property.PropertyType), null);
                        }
                    }
                    yield return (T)item;
                }
            }
        }

        private static Dictionary<string, MemberInfo> GetCachedMembers(Type type)
        {
            lock (memberCache)
            {
                Dictionary<string, MemberInfo> members;
                if (!memberCache.TryGetValue(type, out members))
                {
                    members = GetMembers(type);
                    memberCache[type] = members;
                }
                return members;
            }
        }

        // A column declared as a date is read as the number or text it holds (SQLite's own
        // conversion throws on values not in the connection's date format); ConvertValue then
        // makes a DateTime of it when the member wants one.
        private static object ReadValue(SQLiteDataReader reader, int i)
        {
            if (reader.GetFieldType(i) == typeof(DateTime))
            {
                switch (reader.GetFieldAffinity(i))
                {
                    case TypeAffinity.Int64:
                        return reader.GetInt64(i);
                    case TypeAffinity.Double:
                        return reader.GetDouble(i);
                    case TypeAffinity.Text:
                        return reader.GetString(i);
                }
            }
            return reader.GetValue(i);
        }

        // Public and non-public instance fields, and properties with a setter.
        private static Dictionary<string, MemberInfo> GetMembers(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo property in type.GetProperties(flags))
            {
                if (property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    members[property.Name] = property;
                }
            }
            foreach (FieldInfo field in type.GetFields(flags))
            {
                if (!field.IsInitOnly)
                {
                    members[field.Name] = field;
                }
            }
            return members;
        }

        // Fits a column value to the member's type: numbers between sizes, 0/1 to bool, anything to
        // text, epoch seconds (julian days in that format) or text to DateTime.
        private object ConvertValue(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                return Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (target == typeof(DateTime))
            {
                if (value is string)
                {
                    return SQLiteConvert.ToDateTime((string)value, dateFormat == SQLiteDateFormats.UnixEpoch ? SQLiteDateFormats.ISO8601 : dateFormat, dateTimeKind, null);
                }
                double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                DateTime time = dateFormat == SQLiteDateFormats.JulianDay
                    ? SQLiteConvert.ToDateTime(number, DateTimeKind.Utc)
                    : new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(number);
                return dateTimeKind == DateTimeKind.Local ? time.ToLocalTime() : DateTime.SpecifyKind(time, dateTimeKind);
            }
            if (target == typeof(byte[]) && value is string)
            {
                return System.Text.Encoding.UTF8.GetBytes((string)value);
            }
            if (target == typeof(string) && value is byte[])
            {
                return System.Text.Encoding.UTF8.GetString((byte[])value);
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
