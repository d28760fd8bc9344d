using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace ZALRELIN.Device.FolderBackup.Data
{
    /// <summary>
    /// A table of the typed data sets whose rows are TRow.
    /// </summary>
    public class TypedTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
    {
        /// <summary>
        /// Columns are given by name, each a string column unless its type follows the name.
        /// </summary>
        public TypedTable(string name, params object[] columns)
            : base(name)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                Type type = (i + 1 < columns.Length) ? columns[i + 1] as Type : null;
                Columns.Add((string)columns[i], type ?? typeof(string));
                if (type != null)
                    i++;
            }
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return (TRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { builder }, null);
        }

        public IEnumerator<TRow> GetEnumerator()
        {
            foreach (TRow row in Rows)
                yield return row;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
