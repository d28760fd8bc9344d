using System;
using System.Data.SQLite;
using System.IO;

namespace ZALRELIN.Tests.Part004
{
    /// <summary>A temp folder for an app's data, with SQLite databases made from SQL.</summary>
    internal sealed class AppFolder : IDisposable
    {
        public AppFolder()
        {
            this.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "p004-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Path);
        }

        public string Path { get; private set; }

        /// <summary>Makes the database at the relative path and runs the statements on it.</summary>
        public string Db(string relativePath, params string[] statements)
        {
            string file = this.File(relativePath, null);
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + file + ";Pooling=False"))
            {
                connection.Open();
                foreach (string sql in statements)
                {
                    using (SQLiteCommand command = new SQLiteCommand(sql, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            return file;
        }

        public string File(string relativePath, byte[] content)
        {
            string file = System.IO.Path.Combine(this.Path, relativePath);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            if (content != null)
            {
                System.IO.File.WriteAllBytes(file, content);
            }
            return file;
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(this.Path, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
