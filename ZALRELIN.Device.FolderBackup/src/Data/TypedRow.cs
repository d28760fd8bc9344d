using System;
using System.Data;

namespace ZALRELIN.Device.FolderBackup.Data
{
    /// <summary>
    /// A row of the typed data sets. A null column reads as null for a reference type and throws
    /// StrongTypingException for a value type, as generated typed rows do.
    /// </summary>
    public class TypedRow : DataRow
    {
        internal TypedRow(DataRowBuilder builder)
            : base(builder)
        {
        }

        protected T Get<T>(string column)
        {
            object value = this[column];
            if (value == DBNull.Value)
            {
                if (default(T) != null)
                    throw new StrongTypingException(string.Format("The value for column '{0}' in table '{1}' is DBNull.", column, Table.TableName), null);
                return default(T);
            }
            return (T)value;
        }
    }
}
