using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// What a contact manager supports beyond plain contacts.
    /// </summary>
    [Flags]
    public enum ContactCapacitabilities
    {
        Normal = 0,
        Default = Normal,
        Account = 0x1,
        Group = 0x2,
        AssignGroups = 0x4,
        GroupAdd = AssignGroups,
        FindByNumber = 0x8,
        RemoveAll = 0x10,
        Save = 0x20,
        MultipleNickName = 0x40,
        DividedNick = MultipleNickName,
        MultipleNote = 0x80,
        DividedNote = MultipleNote,
        All = Account | Group | AssignGroups | FindByNumber | RemoveAll | Save | MultipleNickName | MultipleNote,
    }
}
