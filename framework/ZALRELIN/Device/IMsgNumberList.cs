using System.Collections;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The members of a chat (their numbers and names).
    /// </summary>
    public interface IMsgNumberList : ICollection, IEnumerable
    {
    }
}
