/*
 * Flag set of duplicate-group kinds, one bit each: None is 1, not 0, so a value of 0 matches no
 * member.
 */
using System;

namespace TunesGo.DeviceRes.Information.Contact
{
    //Repeat Group type
    [Flags]
    public enum DuplicateGroupType
    {
        None = 1,
        Mixed = 2,
        Inclusion = 4,
        Identical = 8
    }
}
