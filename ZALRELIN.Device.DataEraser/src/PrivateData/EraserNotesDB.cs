/*
 * Base class for the Notes erasers. It holds the database path, the device's iOS version and the
 * single SqliteHelper that the subclasses query. GetDB chooses the subclass by major version: 9
 * and later gets EraserNoteDB9, anything lower gets EraserNoteDB8. The result is returned as
 * IEraserNotesDB. The helper is released by Dispose or, failing that, by the finalizer.
 */
namespace ZALRELIN.Device.DataEraser.PrivateData
{
    using System;
    using System.Data.Common;
    using System.Data.SQLite;
    using ZALRELIN.Common;
    using ZALRELIN.Common.Data;

    internal class EraserNotesDB : IDisposable
    {
        protected string dbPath;
        protected Version version;

        protected SqliteHelper helper;

        public EraserNotesDB(string dbPath, Version version)
        {
            this.dbPath = dbPath;
            this.version = version;
            this.helper = new SqliteHelper(this.dbPath);
        }

        /// <summary>
        /// Runs only if Dispose was not called, because Dispose suppresses finalization.
        /// </summary>
        ~EraserNotesDB()
        {
            this.Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Reached both from Dispose() and from the finalizer. Either way it disposes the helper.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (this.helper != null)
            {
                this.helper.Dispose();
            }
        }

        #endregion
        /// <summary>
        /// Same as the three-argument overload with needCheckCreate false.
        /// </summary>
        public static IEraserNotesDB GetDB(string dbPath, Version version)
        {
            return EraserNotesDB.GetDB(dbPath, version, false);
        }

        public static IEraserNotesDB GetDB(string dbPath, Version version, bool needCheckCreate)
        {
            // For example, version 9.3 gets EraserNoteDB9, and version 8.4 gets EraserNoteDB8.
            if (version.Major >= 9)
            {
                return new EraserNoteDB9(dbPath, version, needCheckCreate);
            }
            else
            {
                return new EraserNoteDB8(dbPath, version, needCheckCreate);
            }
        }
    }
}
