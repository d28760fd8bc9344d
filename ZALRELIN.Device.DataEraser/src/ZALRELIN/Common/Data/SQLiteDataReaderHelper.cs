using System.Data.SQLite;

namespace ZALRELIN.Common.Data
{
    /// <summary>Reads a column of the current row, or the default when it is NULL.</summary>
    public static class SQLiteDataReaderHelper
    {
        public static string GetString(this SQLiteDataReader reader, int i, string defaultValue)
        {
            return reader.IsDBNull(i) ? defaultValue : System.Convert.ToString(reader.GetValue(i));
        }

        public static int GetInt32(this SQLiteDataReader reader, int i, int defaultValue)
        {
            return reader.IsDBNull(i) ? defaultValue : System.Convert.ToInt32(reader.GetValue(i));
        }

        public static object GetValue(this SQLiteDataReader reader, int i, object defaultValue)
        {
            return reader.IsDBNull(i) ? defaultValue : reader.GetValue(i);
        }
    }
}
