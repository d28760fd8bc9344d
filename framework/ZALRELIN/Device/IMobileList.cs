using System.Collections;

namespace ZALRELIN.Device
{
	/// <summary>A read-only view of a device list.</summary>
	public interface IMobileList<T> : ICollection, IEnumerable
	{
		T this[int index] { get; }

		bool Remove(T item);
	}
}
