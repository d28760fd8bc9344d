using System.Collections;

namespace ZALRELIN.UI.MediaPlay
{
    /// <summary>
    /// Tracks are reached by index, by name or by play order. GetItemByPlayOrder differs from the
    /// indexer when shuffling.
    /// </summary>
    public interface IPlayTrackCollection : IEnumerable
    {
        /// <summary>
        /// Gets the item by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        IPlayTrack GetItemByName(string name);

        /// <summary>
        /// Gets the item by play order.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        IPlayTrack GetItemByPlayOrder(int index);

        /// <summary>
        /// Gets the number of elements in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the PlayTrack at the specified index.
        /// </summary>
        IPlayTrack this[int index] { get; set; }
    }
}
