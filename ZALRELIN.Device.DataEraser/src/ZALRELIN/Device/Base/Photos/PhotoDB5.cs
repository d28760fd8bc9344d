using System;
using System.Data.SQLite;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.Base.Photos
{
    /// <summary>
    /// Photos.sqlite of iOS 5 and later: the assets are ZGENERICASSET (ZASSET from iOS 14), each with a row
    /// of ZADDITIONALASSETATTRIBUTES.
    /// </summary>
    public class PhotoDB5 : IDisposable
    {
        private readonly SqliteHelper helper;

        public PhotoDB5(string dbPath, Version version)
        {
            this.helper = new SqliteHelper(dbPath);
            this.AssetTable = version.Major >= 14 ? "ZASSET" : "ZGENERICASSET";
        }

        public string AssetTable { get; private set; }

        public bool DeletePhoto(object id)
        {
            SQLiteParameter asset = new SQLiteParameter("@id", id);
            if (this.helper.TableExists("ZADDITIONALASSETATTRIBUTES"))
            {
                this.helper.ExecuteNonQuery("delete from ZADDITIONALASSETATTRIBUTES where ZASSET = @id", asset);
            }
            return this.helper.ExecuteNonQuery("delete from " + this.AssetTable + " where Z_PK = @id", new SQLiteParameter("@id", id)) > 0;
        }

        public void Dispose()
        {
            this.helper.Dispose();
        }
    }
}
