using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public interface ISmsThreadList : IMsgThreadList, IEnumerable<ISmsThread>
    {
        new ISmsThread this[int index] { get; }
        ISmsThread Add(int id);
        ISmsThread Add(int id, string[] numbers, DateTime lastTime);
        ISmsThread Find(int id);
        new ISmsThread Find(string[] numbers);
    }
}
