using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// A list of item controls: rows under a column header (Details) or tiles (icon views). It
	/// selects items by mouse and keys as SelectionMode allows, gives them check boxes, sorts them
	/// and raises SelectItem, SelectedIndexChanged, ItemCheck, ColumnClick and DragStart.
	/// </summary>
	public class GCustomListView : GScrollableControl
	{
		private readonly GHeader header = new GHeader();
		private readonly ItemPanel body = new ItemPanel();
		private readonly GControlCollection<GCustomListViewItem> items;
		private readonly HashSet<GCustomListViewItem> attached = new HashSet<GCustomListViewItem>();
		private View view;
		private ColumnHeaderStyle headerStyle = ColumnHeaderStyle.Clickable;
		private bool checkBoxes;
		private int updating;
		private bool layoutPending;
		private GCustomListViewItem anchor;

		public event EventHandler SelectedIndexChanged;
		public event GCustomListSelectItemHandler SelectItem;
		public event GCustomListItemCheckEventHandler ItemCheck;
		public event ColumnClickEventHandler ColumnClick;
		public event GControlEventHandler DragStart;
		public event LabelEditEventHandler AfterLabelEdit;
		public event ScrollEventHandler Scrolling;
		public event EventHandler ViewChanged;

		public GCustomListView()
			: this(View.Details)
		{
		}

		protected GCustomListView(View view)
		{
			this.view = view;
			SetStyle(ControlStyles.Selectable, true);
			AutoScroll = false;
			items = new GControlCollection<GCustomListViewItem>(body.GControls);
			body.Dock = DockStyle.Fill;
			body.AutoScroll = true;
			body.BackColor = Color.Transparent;
			body.ListView = this;
			body.Resize += delegate { LayoutItems(); };
			body.Scroll += delegate (object sender, ScrollEventArgs e) { Scrolling?.Invoke(this, e); };
			body.MouseDown += delegate (object sender, MouseEventArgs e) { Focus(); if (e.Button == MouseButtons.Left && ModifierKeys == Keys.None) ClearSelected(); OnMouseDown(Translate(body, e)); };
			body.MouseUp += delegate (object sender, MouseEventArgs e) { OnMouseUp(Translate(body, e)); };
			body.MouseClick += delegate (object sender, MouseEventArgs e) { OnMouseClick(Translate(body, e)); };
			body.Click += delegate (object sender, EventArgs e) { OnClick(e); };
			body.MouseDoubleClick += delegate (object sender, MouseEventArgs e) { OnMouseDoubleClick(Translate(body, e)); };
			body.DoubleClick += delegate (object sender, EventArgs e) { OnDoubleClick(e); };
			header.Dock = DockStyle.Top;
			header.Height = 24;
			header.Visible = false;
			header.ColumnClick += delegate (object sender, ColumnClickEventArgs e) { OnColumnClick(e); };
			header.ColumnsChanged += delegate { UpdateHeader(); LayoutItems(); };
			Controls.Add(body);
			Controls.Add(header);
		}

		/// <summary>The items are the G controls of the list.</summary>
		public override GControls GControls
		{
			get { return body.GControls; }
		}

		[Browsable(false)]
		public GControlCollection<GCustomListViewItem> Items
		{
			get { return items; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GControlCollection<GHeader.GHeaderItem> Columns
		{
			get { return header.Items; }
		}

		[Browsable(false)]
		public GHeader Header
		{
			get { return header; }
		}

		public View View
		{
			get { return view; }
			set
			{
				if (view == value)
					return;
				view = value;
				UpdateHeader();
				LayoutItems();
				ViewChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		[DefaultValue(ColumnHeaderStyle.Clickable)]
		public ColumnHeaderStyle HeaderStyle
		{
			get { return headerStyle; }
			set { headerStyle = value; header.Clickable = value == ColumnHeaderStyle.Clickable; UpdateHeader(); }
		}

		[DefaultValue(24)]
		public int HeaderHeight
		{
			get { return header.Height; }
			set { header.Height = value; }
		}

		[DefaultValue(false)]
		public bool CheckBoxes
		{
			get { return checkBoxes; }
			set
			{
				checkBoxes = value;
				if (value)
					foreach (GCustomListViewItem item in items)
						item.EnsureCheckBox();
			}
		}

		/// <summary>Checking an item selects it and selecting checks it.</summary>
		[DefaultValue(false)]
		public bool CheckBoxSelectMode { get; set; }

		[DefaultValue("")]
		public string CheckBoxSkin { get; set; } = string.Empty;

		[DefaultValue(SelectionMode.One)]
		public SelectionMode SelectionMode { get; set; } = SelectionMode.One;

		/// <summary>Height of each row in the row views; 0 keeps each item's own height.</summary>
		[DefaultValue(0)]
		public int FixedItemSize
		{
			get { return fixedItemSize; }
			set { fixedItemSize = value; LayoutItems(); }
		}
		private int fixedItemSize;

		[DefaultValue(ListViewGridLines.None)]
		public ListViewGridLines GridLines { get; set; }

		public Color GridLinesColor { get; set; } = Color.FromArgb(236, 238, 233);

		[DefaultValue(false)]
		public bool ShowZebras { get; set; }

		public Color OddLineColor { get; set; } = Color.FromArgb(251, 251, 251);

		public Color EvenLineColor { get; set; } = Color.White;

		public Color HighlightBackColor { get; set; } = SystemColors.Highlight;

		public Color HighlightForeColor { get; set; } = SystemColors.HighlightText;

		public Color HighlightNoFocusBackColor { get; set; } = SystemColors.Control;

		public Color HighlightNoFocusForeColor { get; set; } = SystemColors.ControlText;

		public Color HotlightBackColor { get; set; } = Color.FromArgb(229, 243, 255);

		public Color HotlightForeColor { get; set; } = SystemColors.ControlText;

		public Color FrameSelectionBorderColor { get; set; } = SystemColors.Highlight;

		public Color FrameSelectionFillColor { get; set; } = Color.FromArgb(60, SystemColors.Highlight);

		public Color InsertMarkColor { get; set; } = SystemColors.Highlight;

		public Color OutlineColor { get; set; } = Color.Empty;

		/// <summary>Draws a border around selected tiles.</summary>
		[DefaultValue(false)]
		public bool BorderSelect { get; set; }

		[DefaultValue(true)]
		public bool LineScroll { get; set; } = true;

		[DefaultValue(false)]
		public bool FloatScrollBar { get; set; }

		/// <summary>The last column's cells reach the right edge of the row.</summary>
		[DefaultValue(false)]
		public bool FullLastColumnWidth { get; set; }

		public ImageList SmallImageList { get; set; }

		public new GScrollBars ScrollBars
		{
			get { return base.ScrollBars; }
			set { base.ScrollBars = value; body.AutoScroll = value != GScrollBars.None; }
		}

		public override bool Pressable
		{
			get { return true; }
		}

		[Browsable(false)]
		public List<GCustomListViewItem> SelectedItems
		{
			get
			{
				List<GCustomListViewItem> list = new List<GCustomListViewItem>();
				foreach (GCustomListViewItem item in items)
					if (item.Selected)
						list.Add(item);
				return list;
			}
		}

		[Browsable(false)]
		public GCustomListViewItem SelectedItem
		{
			get
			{
				foreach (GCustomListViewItem item in items)
					if (item.Selected)
						return item;
				return null;
			}
			set { SelectOnly(value); }
		}

		[Browsable(false)]
		public int SelectedIndex
		{
			get
			{
				GCustomListViewItem item = SelectedItem;
				return item == null ? -1 : items.IndexOf(item);
			}
			set { SelectOnly(value >= 0 && value < items.Count ? items[value] : null); }
		}

		public void BeginUpdate()
		{
			updating++;
		}

		public void EndUpdate()
		{
			if (updating > 0 && --updating == 0 && layoutPending)
				OnItemsChanged();
		}

		public void Sort(IComparer comparer)
		{
			items.Sort(comparer);
		}

		public void SelectAll()
		{
			if (SelectionMode == SelectionMode.MultiExtended || SelectionMode == SelectionMode.MultiSimple)
				ChangeSelection(items, true, null);
		}

		public void ClearSelected()
		{
			ChangeSelection(new GCustomListViewItem[0], true, null);
		}

		public void ScrollToTop()
		{
			body.AutoScrollPosition = Point.Empty;
		}

		public void ScrollToBottom()
		{
			body.AutoScrollPosition = new Point(0, body.DisplayRectangle.Height);
		}

		/// <summary>Index of the visible item under a point of this control, or -1.</summary>
		public int IndexFromPoint(Point point)
		{
			Point p = body.PointToClient(PointToScreen(point));
			foreach (GCustomListViewItem item in items)
				if (item.Visible && item.Bounds.Contains(p))
					return item.Index;
			return -1;
		}

		protected virtual void OnSelectItem(GCustomListSelectItemEventArgs e)
		{
			SelectItem?.Invoke(this, e);
		}

		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			SelectedIndexChanged?.Invoke(this, e);
		}

		protected virtual void OnItemCheck(GCustomListItemCheckEventArgs e)
		{
			ItemCheck?.Invoke(this, e);
		}

		protected virtual void OnColumnClick(ColumnClickEventArgs e)
		{
			ColumnClick?.Invoke(this, e);
		}

		/// <summary>The size of an item's tile in the icon views.</summary>
		protected virtual Size GetTileSize(GCustomListViewItem item)
		{
			return item.Size;
		}

		/// <summary>Gaps between tiles in the icon views.</summary>
		public Size IconSpacing
		{
			get { return iconSpacing; }
			set { iconSpacing = value; LayoutItems(); }
		}
		private Size iconSpacing = new Size(4, 4);

		private void SelectOnly(GCustomListViewItem item)
		{
			ChangeSelection(item == null ? new GCustomListViewItem[0] : new[] { item }, true, item);
			if (item != null && item.Visible)
				body.ScrollControlIntoView(item);
		}

		/// <summary>
		/// Selects the given items (and unselects the rest when exclusive), raising each item's
		/// SelectedChanged and SelectItem, then SelectedIndexChanged once.
		/// </summary>
		private void ChangeSelection(IEnumerable<GCustomListViewItem> select, bool exclusive, GCustomListViewItem newAnchor)
		{
			HashSet<GCustomListViewItem> wanted = new HashSet<GCustomListViewItem>(select);
			bool changed = false;
			// Those that lose the selection first, as a WinForms list view tells them: the last SelectItem is of a newly selected item.
			foreach (bool pass in new[] { false, true })
			foreach (GCustomListViewItem item in items)
			{
				bool state = wanted.Contains(item) ? item.Selectable : (exclusive ? false : item.Selected);
				if (item.Selected != state && state == pass)
				{
					item.SetSelected(state);
					GCustomListSelectItemEventArgs args = new GCustomListSelectItemEventArgs(item.Index, item, state);
					item.RaiseSelectedChanged(args);
					OnSelectItem(args);
					if (CheckBoxSelectMode)
						item.Checked = state;
					changed = true;
				}
			}
			if (newAnchor != null)
				anchor = newAnchor;
			if (changed)
				OnSelectedIndexChanged(EventArgs.Empty);
		}

		internal void SetItemSelected(GCustomListViewItem item, bool value)
		{
			if (item.Selected == value)
				return;
			if (value && SelectionMode == SelectionMode.One)
				ChangeSelection(new[] { item }, true, item);
			else if (value)
				ChangeSelection(new[] { item }, false, item);
			else
			{
				List<GCustomListViewItem> rest = SelectedItems;
				rest.Remove(item);
				ChangeSelection(rest, true, null);
			}
		}

		internal void OnItemChecked(GCustomListViewItem item)
		{
			if (CheckBoxSelectMode && item.Checked != item.Selected)
				SetItemSelected(item, item.Checked);
			OnItemCheck(new GCustomListItemCheckEventArgs(item));
		}

		internal void OnItemMouseDown(GCustomListViewItem item, MouseEventArgs e)
		{
			Focus();
			if (SelectionMode == SelectionMode.None || !item.Selectable)
				return;
			bool multi = SelectionMode == SelectionMode.MultiExtended || SelectionMode == SelectionMode.MultiSimple;
			if (!multi)
			{
				ChangeSelection(new[] { item }, true, item);
			}
			else if ((ModifierKeys & Keys.Shift) != 0 && anchor != null && items.Contains(anchor) && SelectionMode == SelectionMode.MultiExtended)
			{
				int from = Math.Min(anchor.Index, item.Index), to = Math.Max(anchor.Index, item.Index);
				List<GCustomListViewItem> range = new List<GCustomListViewItem>();
				for (int i = from; i <= to; i++)
					if (items[i].Visible)
						range.Add(items[i]);
				ChangeSelection(range, (ModifierKeys & Keys.Control) == 0, null);
			}
			else if ((ModifierKeys & Keys.Control) != 0 || SelectionMode == SelectionMode.MultiSimple)
			{
				SetItemSelected(item, !item.Selected);
				anchor = item;
			}
			else if (!item.Selected || e.Button == MouseButtons.Left)
			{
				// A right click on a selected item keeps the selection for its menu; a left click
				// on one of several selected items narrows it on mouse up, so a drag takes them all.
				if (!item.Selected)
					ChangeSelection(new[] { item }, true, item);
			}
			OnMouseDown(Translate(item, e));
		}

		internal void OnItemMouseUp(GCustomListViewItem item, MouseEventArgs e, bool dragged)
		{
			if (!dragged && e.Button == MouseButtons.Left && SelectionMode == SelectionMode.MultiExtended
				&& (ModifierKeys & (Keys.Control | Keys.Shift)) == 0 && item.Selectable && SelectedItems.Count > 1)
				ChangeSelection(new[] { item }, true, item);
			MouseEventArgs args = Translate(item, e);
			OnMouseUp(args);
			OnMouseClick(args);
			OnClick(EventArgs.Empty);
			if (e.Button == MouseButtons.Right && item.ContextMenuStrip == null && ContextMenuStrip != null)
				ContextMenuStrip.Show(this, args.Location);
		}

		internal void OnItemDoubleClick(GCustomListViewItem item, MouseEventArgs e)
		{
			OnMouseDoubleClick(Translate(item, e));
			OnDoubleClick(EventArgs.Empty);
		}

		internal void OnItemDragStart(GCustomListViewItem item)
		{
			DragStart?.Invoke(this, new GControlEventArgs(item));
		}

		internal void OnItemLabelEdit(LabelEditEventArgs e)
		{
			AfterLabelEdit?.Invoke(this, e);
		}

		private MouseEventArgs Translate(Control from, MouseEventArgs e)
		{
			Point p = PointToClient(from.PointToScreen(e.Location));
			return new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			Keys key = keyData & Keys.KeyCode;
			return key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled)
				return;
			if (e.Control && e.KeyCode == Keys.A)
			{
				SelectAll();
			}
			else if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && items.Count > 0)
			{
				int step = e.KeyCode == Keys.Up ? -1 : 1;
				int index = SelectedIndex < 0 ? (step > 0 ? -1 : items.Count) : (step > 0 ? SelectedItems[SelectedItems.Count - 1].Index : SelectedIndex);
				for (int i = index + step; i >= 0 && i < items.Count; i += step)
				{
					if (items[i].Visible && items[i].Selectable)
					{
						SelectOnly(items[i]);
						break;
					}
				}
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			body.Invalidate(true);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			body.Invalidate(true);
		}

		protected override void OnPaddingChanged(EventArgs e)
		{
			base.OnPaddingChanged(e);
			LayoutItems();
		}

		private void UpdateHeader()
		{
			bool show = view == View.Details && headerStyle != ColumnHeaderStyle.None && header.Items.Count > 0;
			if (header.Visible != show)
				header.Visible = show;
		}

		/// <summary>Called by the body when its items change.</summary>
		internal void OnItemsChanged()
		{
			if (updating > 0)
			{
				layoutPending = true;
				return;
			}
			bool selectionLost = false;
			HashSet<GCustomListViewItem> now = new HashSet<GCustomListViewItem>(items);
			foreach (GCustomListViewItem item in new List<GCustomListViewItem>(attached))
			{
				if (!now.Contains(item))
				{
					attached.Remove(item);
					selectionLost |= item.Selected;
					item.Detach();
				}
			}
			foreach (GCustomListViewItem item in now)
			{
				if (attached.Add(item))
					item.Attach(this);
			}
			LayoutItems();
			if (selectionLost)
				OnSelectedIndexChanged(EventArgs.Empty);
		}

		/// <summary>Places the items as rows or tiles and sizes the scrolled area.</summary>
		protected void LayoutItems()
		{
			if (updating > 0)
			{
				layoutPending = true;
				return;
			}
			layoutPending = false;
			body.SuspendLayout();
			Point scroll = body.AutoScrollPosition;
			int clientWidth = body.ClientSize.Width;
			bool tiles = view == View.LargeIcon || view == View.SmallIcon;
			int columnsWidth = view == View.Details ? header.ColumnsWidth : 0;
			int x = 0, y = 0, rowHeight = 0, index = 0;
			foreach (GCustomListViewItem item in items)
			{
				item.SetIndex(index++);
				item.View = view;
				if (!item.VisibleCore)
					continue;
				if (tiles)
				{
					Size tile = GetTileSize(item);
					if (x > 0 && x + tile.Width > clientWidth)
					{
						x = 0;
						y += rowHeight + IconSpacing.Height;
						rowHeight = 0;
					}
					item.Bounds = new Rectangle(x + scroll.X, y + scroll.Y, tile.Width, tile.Height);
					x += tile.Width + IconSpacing.Width;
					rowHeight = Math.Max(rowHeight, tile.Height);
				}
				else
				{
					int height = fixedItemSize > 0 ? fixedItemSize : item.Height;
					item.Bounds = new Rectangle(scroll.X, y + scroll.Y, Math.Max(columnsWidth, clientWidth), height);
					y += height;
				}
				item.LayoutSubItems();
			}
			body.AutoScrollMinSize = new Size(columnsWidth, tiles ? y + rowHeight : y);
			body.ResumeLayout();
		}

		/// <summary>The cell widths of the columns, for an item's sub-items.</summary>
		internal int GetColumnWidth(int index, int fallback)
		{
			if (view != View.Details || index >= header.Items.Count)
				return fallback;
			GHeader.GHeaderItem column = header.Items[index];
			return column.VisibleCore ? column.Width : 0;
		}

		/// <summary>The color an item's row is painted in.</summary>
		internal Color GetItemBackColor(GCustomListViewItem item, bool hot)
		{
			if (item.Selected)
				return Focused || ContainsFocus ? HighlightBackColor : HighlightNoFocusBackColor;
			if (hot)
				return HotlightBackColor;
			if (ShowZebras && view != View.LargeIcon && view != View.SmallIcon)
				return item.Index % 2 == 1 ? OddLineColor : EvenLineColor;
			return Color.Empty;
		}

		internal Color GetItemForeColor(GCustomListViewItem item, bool hot)
		{
			if (item.Selected)
				return Focused || ContainsFocus ? HighlightForeColor : HighlightNoFocusForeColor;
			return hot ? HotlightForeColor : ForeColor;
		}
	
		/// <summary>The scrolled area holding the items.</summary>
		private class ItemPanel : GScrollableControl
		{
			internal GCustomListView ListView;

			protected internal override void OnGControlsChanged()
			{
				base.OnGControlsChanged();
				ListView?.OnItemsChanged();
			}
		}
	}
}
