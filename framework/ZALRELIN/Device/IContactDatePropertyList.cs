using System;

namespace ZALRELIN.Device
{
    public interface IContactDatePropertyList : INamedPropertyList<IContactDateProperty>
    {
        IContactDateProperty Add(string name, DateTime value);
        IContactDateProperty Add(int labelId, DateTime value);
    }
}
