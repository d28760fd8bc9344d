/*
 * Column a file list is sorted by: name, size, type or modification time.
 */
using System;

namespace TunesGo.DeviceRes.Files
{
    public enum SortColumn
    {
        Name,
        Size,
        Type,
        ModifyTime
    }
}
