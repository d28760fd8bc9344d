/*
 * Flag set for pinyin formatting; SpaceSeparated has value 1, so it combines with later flags by
 * OR.
 */
using System;
namespace System.Text
{
    [Flags]
    public enum PinyinStyles
    {
        SpaceSeparated = 1
    }
}
