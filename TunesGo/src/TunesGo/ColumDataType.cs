/*
 * Value kinds a column's data is tagged with, with cdtOthers as the catch-all.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows;
namespace TunesGo
{
    public enum ColumDataType
    {
        cdtDouble,
        cdtLong,
        cdtDatdTime,
        cdtInt,
        cdtOthers
    }
}
