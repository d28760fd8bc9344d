using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A bookmark or folder: its place in the tree (parentid, position), title and address.
    /// </summary>
    public class BaseBookmarkRecord : DataRecord
    {
        public int id;
        public int parentid;
        public int position;
        public string title;
        public string url;
        public int childrencount;
        public BookmarkType type;
        public BookmarkKind kind;
        public BookmarkSpecialType specialtype;
        public bool read;
    }
}
