using System;

namespace ZALRELIN.Device
{
	/// <summary>The plain fields of a data item; a clone is a shallow copy of them.</summary>
	[Serializable]
	public class DataRecord : ICloneable
	{
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
