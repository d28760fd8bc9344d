/*
 * Holds the files found for one clean category and keeps a running byte total beside the list. Add
 * builds a CleanFile from a device path and adds its size to the total; Remove and RemoveAt
 * subtract the removed item's size, and Clear resets the total to zero. Lookups compare full paths
 * ignoring case.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using System.IO;

namespace ZALRELIN.Device.DataEraser.SpaceClean
{
    internal class CleanFileList : DataItemList<CleanFile, ICleanFile>, ICleanFileList, ICollection, IEnumerable, IDataItemList
    {
        private SpaceCleanManager owner;
        private Int64 totalsize;

        public CleanFileList(SpaceCleanManager owner)
        {
            this.owner = owner;
        }

        #region ICleanFileList members

        ICleanFile ICleanFileList.Add(string filepath, long size, CleanKind kind)
        {
            return Add(filepath, size, kind);
        }

        /// <summary>
        /// Duplicates are not checked: adding the same path twice lists it twice and counts its
        /// size twice. Example: adding files of 100 and 250 bytes gives TotalSize 350.
        /// </summary>
        public CleanFile Add(string filepath, Int64 size, CleanKind kind)
        {
            CleanFile cleanItem = new CleanFile(this, UnixPath.GetFileName(filepath), filepath, size, kind);
            this.Add(cleanItem);
            this.totalsize += cleanItem.FileSize;
            return cleanItem;
        }

        ICleanFile ICleanFileList.Find(string filepath)
        {
            return this.Find(filepath);
        }

        /// <summary>
        /// Linear scan from the front; returns the first entry whose path matches ignoring case, or
        /// null.
        /// </summary>
        public CleanFile Find(string filepath)
        {
            foreach (CleanFile icfitem in this)
            {
                if ((icfitem).Record.FilePath.Equals(filepath, StringComparison.InvariantCultureIgnoreCase))
                {
                    return icfitem;
                }
            }

            return null;
        }

        /// <summary>
        /// Same match as Find but scans from the end, so with duplicate paths it gives the last
        /// index; -1 when absent.
        /// </summary>
        private int FindIndex(string filepath)
        {
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i].FullName.Equals(filepath, StringComparison.InvariantCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Matches by FullName rather than by reference, and subtracts the size of the list's own
        /// entry. Continuing the example, removing the 100-byte file leaves 250.
        /// </summary>
        public bool Remove(ICleanFile value)
        {
            CleanFile cleanfile = this.Find(value.FullName);
            if (cleanfile == null)
            {
                return false;
            }
            base.ListRemove(cleanfile);
            this.totalsize -= cleanfile.FileSize;
            return true;
        }

        /// <summary>
        /// An out-of-range index is ignored silently. The size is read before removal because the
        /// entry is gone afterwards.
        /// </summary>
        public void RemoveAt(int index)
        {
            if ((index >= 0) && this.Count > index)
            {
                totalsize -= this[index].FileSize;
                base.ListRemoveAt(index);
            }
        }

        public void Clear()
        {
            base.ListClear();
            this.totalsize = 0;
        }

        #endregion

        #region Public properties

        public SpaceCleanManager Owner
        {
            get { return this.owner; }
        }

        /// <summary>
        /// Settable, so a caller can overwrite the running total directly.
        /// </summary>
        public Int64 TotalSize
        {
            get { return this.totalsize; }
            set { this.totalsize = value; }
        }


        #endregion
    }
}
