using System;
using System.Collections;
using System.Collections.Generic;

namespace DORLAVIO.Ctrls
{
	/// <summary>The G controls of a container seen as items of one kind, such as a list's items.</summary>
	public class GControlCollection<T> : IList, IEnumerable<T> where T : GControl
	{
		private readonly GControls controls;

		public GControlCollection(GControls controls)
		{
			this.controls = controls;
		}

		public int Count
		{
			get { return controls.Count; }
		}

		public T this[int index]
		{
			get { return (T)controls[index]; }
		}

		public void Add(T item)
		{
			controls.Add(item);
		}

		public void AddRange(T[] items)
		{
			controls.AddRange(items);
		}

		public void Insert(int index, T item)
		{
			controls.Insert(index, item);
		}

		public bool Remove(T item)
		{
			return controls.Remove(item);
		}

		public void RemoveAt(int index)
		{
			controls.RemoveAt(index);
		}

		public void Clear()
		{
			controls.Clear();
		}

		public bool Contains(T item)
		{
			return controls.Contains(item);
		}

		public int IndexOf(T item)
		{
			return controls.IndexOf(item);
		}

		public void Sort(IComparer comparer)
		{
			controls.Sort(comparer);
		}

		public IEnumerator<T> GetEnumerator()
		{
			// A copy, so handlers may change the collection while it is walked.
			foreach (GControl control in new List<GControl>(controls))
				yield return (T)control;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)new List<GControl>(controls)).CopyTo(array, index);
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { throw new NotSupportedException(); }
		}

		bool IList.IsFixedSize
		{
			get { return false; }
		}

		bool IList.IsReadOnly
		{
			get { return false; }
		}

		int IList.Add(object value)
		{
			Add((T)value);
			return Count - 1;
		}

		bool IList.Contains(object value)
		{
			return controls.Contains(value as GControl);
		}

		int IList.IndexOf(object value)
		{
			return controls.IndexOf(value as GControl);
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (T)value);
		}

		void IList.Remove(object value)
		{
			Remove((T)value);
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return controls; }
		}
	}
}
