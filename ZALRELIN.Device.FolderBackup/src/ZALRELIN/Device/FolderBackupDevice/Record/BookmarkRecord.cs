/*
 * Plain data record for one bookmark, linked to its parent through ParentUid.
 */
using System;

namespace ZALRELIN.Device.FolderBackupDevice.Record
{
    class BookmarkRecord : DataRecord
    {
        public int Id;
        public string ParentUid;
        public string Title;
        public string Url;
        public int Childrennum;
        public string Uid;
        public BookmarkType Type;
    }
}
