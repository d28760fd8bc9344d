using System;
using System.Collections;

namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// Orders explorer rows: folders and shortcuts before files, then by the column; descending
    /// reverses the column order only.
    /// </summary>
    public class SortFiles : IComparer
    {
        private bool descending;
        private SortColumn column;

        public SortFiles(bool descending, SortColumn column)
        {
            this.descending = descending;
            this.column = column;
        }

        public int Compare(object x, object y)
        {
            DirOrFileItem a = (DirOrFileItem)x;
            DirOrFileItem b = (DirOrFileItem)y;
            bool aFile = a.ItemType == FileItemType.File;
            bool bFile = b.ItemType == FileItemType.File;
            if (aFile != bFile)
            {
                return aFile ? 1 : -1;
            }
            int result;
            switch (this.column)
            {
                case SortColumn.Size:
                    result = a.FileSize.CompareTo(b.FileSize);
                    break;
                case SortColumn.Type:
                    result = string.Compare(a.TypeText, b.TypeText, true);
                    break;
                case SortColumn.ModifyTime:
                    result = a.ModifyTime.CompareTo(b.ModifyTime);
                    break;
                default:
                    result = string.Compare(a.Text, b.Text, true);
                    break;
            }
            return this.descending ? -result : result;
        }
    }
}
