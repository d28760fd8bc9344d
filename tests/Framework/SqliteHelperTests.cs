using System;
using System.IO;
using System.Data.SQLite;
using Xunit;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Tests.Framework
{
    public class SqliteHelperTests
    {
        private class Row
        {
            public int id;
            public string Name { get; set; }
            public string note = "none";
            public long stamp;
            public bool flag;
        }

        [Fact]
        public void ExecuteDataListMapsColumnsToFieldsAndProperties()
        {
            string db = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (SqliteHelper helper = new SqliteHelper(db))
                {
                    helper.ExecuteNonQuery("create table t (ID integer, name text, note text, stamp timestamp, flag integer)");
                    helper.ExecuteNonQuery("insert into t values (@id, 'a', null, 1500000000, 1)", new SQLiteParameter("@id", 7));
                    var rows = helper.ExecuteDataList<Row>("select * from t");

                    Assert.Single(rows);
                    Assert.Equal(7, rows[0].id);
                    Assert.Equal("a", rows[0].Name);
                    Assert.Equal("none", rows[0].note);
                    Assert.Equal(1500000000L, rows[0].stamp);
                    Assert.True(rows[0].flag);
                    Assert.Null(helper.ExecuteDataItem<Row>("select * from t where id = 0"));
                }
            }
            finally
            {
                File.Delete(db);
            }
        }
    }
}
