using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>
    /// The photos of a page in date groups (CategoryItem), stacked top to bottom; selection,
    /// clicks and the context menu work across all groups as one list.
    /// </summary>
    public class CategoryView : GScrollableControl
    {
        private bool changingSelection;

        public CategoryView()
        {
            AutoScroll = true;
        }

        public event EventHandler SelectedIndexChanged;

        public List<GPhotoItem> Items
        {
            get
            {
                List<GPhotoItem> items = new List<GPhotoItem>();
                foreach (CategoryItem group in Groups)
                {
                    foreach (GPhotoItem item in group.PhotoView.Items)
                    {
                        items.Add(item);
                    }
                }
                return items;
            }
        }

        public List<GPhotoItem> SelectedItems
        {
            get
            {
                List<GPhotoItem> items = new List<GPhotoItem>();
                foreach (CategoryItem group in Groups)
                {
                    items.AddRange(group.PhotoView.SelectedItems);
                }
                return items;
            }
        }

        public int SelectedItemsCount
        {
            get { return SelectedItems.Count; }
        }

        /// <summary>The first selected photo; setting one selects it alone.</summary>
        public GPhotoItem SelectedItem
        {
            get
            {
                List<GPhotoItem> items = SelectedItems;
                return items.Count == 0 ? null : items[0];
            }
            set
            {
                UnSelectAll();
                if (value != null)
                {
                    value.Selected = true;
                }
            }
        }

        private List<CategoryItem> Groups
        {
            get
            {
                List<CategoryItem> groups = new List<CategoryItem>();
                foreach (GControl control in GControls)
                {
                    if (control is CategoryItem)
                    {
                        groups.Add((CategoryItem)control);
                    }
                }
                return groups;
            }
        }

        public CategoryItem AddGroup(DateTime date, int count, int index)
        {
            return AddGroup(date.ToString("yyyy-MM-dd"), count, index);
        }

        /// <summary>The group of the key, made when there is none yet.</summary>
        public CategoryItem AddGroup(string key, int count, int index)
        {
            foreach (CategoryItem group in Groups)
            {
                if (group.Key == key)
                {
                    return group;
                }
            }
            CategoryItem item = new CategoryItem(key);
            item.Width = ClientSize.Width - Padding.Horizontal;
            item.PhotoView.ContextMenuStrip = ContextMenuStrip;
            item.PhotoView.SelectedIndexChanged += PhotoView_SelectedIndexChanged;
            item.PhotoView.Click += delegate { OnClick(EventArgs.Empty); };
            item.PhotoView.MouseDoubleClick += delegate (object sender, MouseEventArgs e) { OnMouseDoubleClick(e); };
            GControls.Add(item);
            return item;
        }

        /// <summary>Newest group first.</summary>
        public void SortGroup()
        {
            GControls.Sort(Comparer<GControl>.Create((x, y) => string.CompareOrdinal(((CategoryItem)y).Key, ((CategoryItem)x).Key)) as IComparer);
            PerformLayout();
        }

        public void Clear()
        {
            foreach (CategoryItem group in Groups)
            {
                GControls.Remove(group);
                group.Dispose();
            }
        }

        public void ClearSelected()
        {
            UnSelectAll();
        }

        public void UnSelectAll()
        {
            foreach (CategoryItem group in Groups)
            {
                group.PhotoView.ClearSelected();
            }
        }

        public void SelectAll()
        {
            changingSelection = true;
            try
            {
                foreach (CategoryItem group in Groups)
                {
                    group.PhotoView.SelectAll();
                }
            }
            finally
            {
                changingSelection = false;
            }
            OnSelectedIndexChanged(EventArgs.Empty);
        }

        /// <summary>Takes the selected photos out of their groups; a group left empty goes too.</summary>
        public void RemoveSelectedItems()
        {
            foreach (CategoryItem group in Groups)
            {
                foreach (GPhotoItem item in group.PhotoView.SelectedItems)
                {
                    group.PhotoView.Items.Remove(item);
                    item.Dispose();
                }
                if (group.PhotoView.Items.Count == 0)
                {
                    GControls.Remove(group);
                    group.Dispose();
                }
                else
                {
                    group.UpdateCount();
                    group.AdjustHeight();
                }
            }
            OnSelectedIndexChanged(EventArgs.Empty);
        }

        private void PhotoView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (changingSelection)
            {
                return;
            }
            // A plain click selects within one group only, as in a single list.
            GPhotoView view = (GPhotoView)sender;
            if (view.SelectedItems.Count > 0 && (ModifierKeys & (Keys.Control | Keys.Shift)) == 0)
            {
                changingSelection = true;
                try
                {
                    foreach (CategoryItem group in Groups)
                    {
                        if (group.PhotoView != view)
                        {
                            group.PhotoView.ClearSelected();
                        }
                    }
                }
                finally
                {
                    changingSelection = false;
                }
            }
            OnSelectedIndexChanged(EventArgs.Empty);
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            SelectedIndexChanged?.Invoke(this, e);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int top = Padding.Top + AutoScrollPosition.Y;
            int width = ClientSize.Width - Padding.Horizontal;
            foreach (CategoryItem group in Groups)
            {
                group.Dock = DockStyle.None;
                group.SetBounds(Padding.Left, top, width, group.Height);
                group.AdjustHeight();
                top += group.Height;
            }
        }
    }
}
