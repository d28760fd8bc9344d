using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// The ordered G controls of a container; adding one makes it a child control of the owner.
	/// </summary>
	public class GControls : Collection<GControl>
	{
		private readonly Control owner;
		private readonly List<GControl> list;

		public GControls(Control owner)
			: this(owner, new List<GControl>())
		{
		}

		private GControls(Control owner, List<GControl> list)
			: base(list)
		{
			this.owner = owner;
			this.list = list;
		}

		public Control Owner
		{
			get { return owner; }
		}

		public void AddRange(GControl[] controls)
		{
			owner.SuspendLayout();
			foreach (GControl control in controls)
				Add(control);
			owner.ResumeLayout();
		}

		/// <summary>Orders the controls with a comparer of the callers' item type.</summary>
		public void Sort(IComparer comparer)
		{
			GControl[] sorted = list.ToArray();
			Array.Sort(sorted, comparer);
			list.Clear();
			list.AddRange(sorted);
			Changed();
		}

		protected override void InsertItem(int index, GControl item)
		{
			if (item.Parent != null && item.Parent.GControls != this)
				item.Parent.GControls.Remove(item);
			base.InsertItem(index, item);
			if (item.IsDisposed)
				return;
			owner.Controls.Add(item);
			// Each lies over those before it, and WinForms docks from the back: so the first added docks first.
			owner.Controls.SetChildIndex(item, index + 1 < Count ? owner.Controls.GetChildIndex(this[index + 1]) + 1 : 0);
			Changed();
		}

		protected override void RemoveItem(int index)
		{
			GControl item = this[index];
			base.RemoveItem(index);
			owner.Controls.Remove(item);
			Changed();
		}

		protected override void ClearItems()
		{
			GControl[] items = list.ToArray();
			base.ClearItems();
			owner.SuspendLayout();
			foreach (GControl item in items)
				owner.Controls.Remove(item);
			owner.ResumeLayout(false);
			Changed();
		}

		protected override void SetItem(int index, GControl item)
		{
			owner.Controls.Remove(this[index]);
			base.SetItem(index, item);
			owner.Controls.Add(item);
			Changed();
		}

		/// <summary>Forgets a control that left the owner's child controls (disposed or moved).</summary>
		internal void Detach(Control control)
		{
			GControl item = control as GControl;
			if (item != null && list.Remove(item))
				Changed();
		}

		private void Changed()
		{
			GScrollableControl container = owner as GScrollableControl;
			if (container != null)
				container.OnGControlsChanged();
		}
	}
}
