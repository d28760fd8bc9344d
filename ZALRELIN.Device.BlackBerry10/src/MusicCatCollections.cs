/*
 * Keeps audio categories in a plain list behind IAudioCategoryList, and defines a category as a
 * fixed numeric id plus a title.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;
using ZALRELIN.Common;
using System.Collections;

namespace ZALRELIN.Device.BlackBerry
{
	/// <summary>
	/// music categry list
	/// </summary>
	internal class MusicCategoryList : IAudioCategoryList
	{
		List<MusicCategory> list;
		public MusicCategoryList()
		{
			list = new List<MusicCategory>();
		}

		#region ICollection members

		/// <summary>
		/// Returns the index the new entry takes, which is the count before adding; duplicate
		/// entries are kept.
		/// </summary>
		public int Add(MusicCategory value)
		{
			int index = list.Count;
			list.Add(value);
			return index;
		}

		public void Clear()
		{
			list.Clear();
		}

		public void Remove(IAudioCategory value)
		{
			// The as cast turns a value of any other IAudioCategory type into null, so that value
			// is looked up as null.
			list.Remove(value as MusicCategory);
		}

		public void RemoveAt(int index)
		{
			list.RemoveAt(index);
		}

		public IAudioCategory this[int index]
		{
			get { return list[index]; }
		}

		#endregion

		#region ICollection members

		public void CopyTo(System.Array array, int index)
		{
			((ICollection)list).CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		public bool Contains(IAudioCategory value)
		{
			return list.Contains(value as MusicCategory);
		}

		public int Count
		{
			get { return list.Count; }
		}

		public bool IsSynchronized
		{
			get { return ((ICollection)list).IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return ((ICollection)list).SyncRoot; }
		}

		#endregion
	}

	internal class MusicCategory : IAudioCategory, ILongIdKeyDataItem
	{
		private int id;
		private string title;
		/// <summary>
		/// Id and title are fixed at construction; no setters exist.
		/// </summary>
		public MusicCategory(int id, string title)
		{
			this.id = id;
			this.title = title;
		}

		#region ITitledObject Members

		public string Title
		{
			get { return title; }
		}

		#endregion

		#region IAudioCategory Members

		public int Id
		{
			get { return id; }
		}

		#endregion
	}
}
