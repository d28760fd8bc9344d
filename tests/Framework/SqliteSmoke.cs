using System.Data.SQLite;
using Xunit;

namespace ZALRELIN.Tests.Framework
{
    public class SqliteSmoke
    {
        [Fact]
        public void Opens()
        {
            using (var c = new SQLiteConnection("Data Source=:memory:"))
            {
                c.Open();
                using (var cmd = new SQLiteCommand("select 1+1", c))
                    Assert.Equal(2L, (long)cmd.ExecuteScalar());
            }
        }
    }
}
