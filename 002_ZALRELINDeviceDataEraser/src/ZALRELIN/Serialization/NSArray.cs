using System.Collections.Generic;

namespace ZALRELIN.Serialization
{
    /// <summary>An array of a property list; its items are strings, numbers, byte[], dates, NSArray and NSDictionary.</summary>
    public class NSArray : List<object>
    {
    }
}
