/*
 * Item lists with linear lookups: Find returns the first item whose id equals the given id, or
 * whose path matches ignoring case under the current culture, and null when none does.
 */
namespace ZALRELIN.Device.FolderBackup
{
	using System;

	using ZALRELIN.Device.Base;
	using ZALRELIN.Device.Base.Utility;

	/// <summary>
	/// 使用Id作为Key的媒体项集合.
	/// 方便简单的内存管理模型。
	/// </summary>
	internal class ObjectKeyDataItemList<T, TI> : DataItemList<T, TI>
			where T : class, TI, IDataItem
			where TI : class, IObjectIdKeyDataItem
	{
		/// <summary>
		/// 使用Id查找媒体条目的方法。
		/// </summary>
		public TI Find(object id)
		{
			foreach (var i in this)
			{
				// object.Equals compares boxed ids by value and type, so a boxed long 5 matches
				// another boxed long 5 but not a boxed int 5.
				if (Equals(i.Id, id))
					return i;
			}

			return null;
		}
	}

	/// <summary>
	/// 与媒体文件进行组合的基类。提供部分所有媒体文件的共有方法。
	/// </summary>
	internal class ObjectKeyMediaList<T, TI> : ObjectKeyDataItemList<T, TI>
			where T : class, TI, IDataItem
			where TI : class, IObjectIdKeyDataItem, IFileMedia
	{
		/// <summary>
		/// 使用绝对路径查找媒体条目的方法。
		/// </summary>
		public TI Find(string path)
		{
			foreach (var i in this)
			{
				if (String.Equals(i.Path, path, StringComparison.CurrentCultureIgnoreCase))
					return i;
			}

			return null;
		}
	}
}
