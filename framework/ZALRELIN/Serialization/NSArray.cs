using System.Collections;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// A property-list array; its values are as NSDictionary describes.
    /// </summary>
    public class NSArray : ArrayList
    {
    }
}
