using System;

namespace ZALRELIN.Device
{
    public interface IContactDateProperty : INamedProperty
    {
        DateTime Value { get; set; }
    }
}
