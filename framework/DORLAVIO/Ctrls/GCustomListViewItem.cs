using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// An item of a GCustomListView: a row whose SubItems take the column widths, or a tile in
	/// the icon views. Clicks anywhere on it, children included, select it through its list.
	/// </summary>
	public class GCustomListViewItem : GScrollableControl
	{
		private readonly List<GCustomListViewSubItem> subItems = new List<GCustomListViewSubItem>();
		private GCustomListView owner;
		private int index = -1;
		private bool selected;
		private bool isChecked;
		private bool checkBoxDone;
		private GCheckBox checkBox;
		private GTextBox editor;
		private Color stateBackColor = Color.Empty;
		private bool leftDown;
		private bool dragStarted;
		private Point downPoint;
		private View view = View.Details;

		public event GCustomListSelectItemHandler SelectedChanged;

		public GCustomListViewItem()
		{
			SetStyle(ControlStyles.Selectable, false);
			AutoScroll = false;
			ScrollBars = GScrollBars.None;
		}

		/// <summary>The list holding the item, or null.</summary>
		[Browsable(false)]
		public GCustomListView Owner
		{
			get { return owner; }
		}

		[Browsable(false)]
		public int Index
		{
			get { return owner == null ? -1 : index; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public List<GCustomListViewSubItem> SubItems
		{
			get { return subItems; }
		}

		[Browsable(false)]
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (owner != null)
				{
					owner.SetItemSelected(this, value);
				}
				else if (selected != value)
				{
					SetSelected(value);
					RaiseSelectedChanged(new GCustomListSelectItemEventArgs(-1, this, value));
				}
			}
		}

		[DefaultValue(true)]
		public bool Selectable { get; set; } = true;

		[DefaultValue(false)]
		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				if (checkBox != null)
					checkBox.Checked = value;
				Invalidate();
				owner?.OnItemChecked(this);
			}
		}

		/// <summary>The view the item is shown in; the list sets it.</summary>
		[DefaultValue(View.Details)]
		public View View
		{
			get { return view; }
			set
			{
				if (view == value)
					return;
				view = value;
				Invalidate();
			}
		}

		protected bool IsTile
		{
			get { return view == View.LargeIcon || view == View.SmallIcon; }
		}

		internal void SetIndex(int value)
		{
			index = value;
		}

		internal void SetSelected(bool value)
		{
			selected = value;
			UpdateColors();
		}

		internal void RaiseSelectedChanged(GCustomListSelectItemEventArgs e)
		{
			OnSelectedChanged(e);
		}

		protected virtual void OnSelectedChanged(GCustomListSelectItemEventArgs e)
		{
			SelectedChanged?.Invoke(this, e);
		}

		internal void Attach(GCustomListView list)
		{
			owner = list;
			if (list.CheckBoxes)
				EnsureCheckBox();
			UpdateColors();
		}

		internal void Detach()
		{
			owner = null;
			selected = false;
		}

		/// <summary>A row hidden or shown again (a search) makes its list lay the rows out again.</summary>
		protected override void SetVisibleCore(bool value)
		{
			bool changed = VisibleCore != value;
			base.SetVisibleCore(value);
			if (changed)
				owner?.OnItemsChanged();
		}

		internal void EnsureCheckBox()
		{
			if (checkBoxDone)
				return;
			checkBoxDone = true;
			GCheckBox box = InitCheckBox();
			if (box != null)
				InitCheckBox(box);
		}

		/// <summary>The check box the item shows when its list has CheckBoxes.</summary>
		protected virtual GCheckBox InitCheckBox()
		{
			GCheckBox box = new GCheckBox();
			box.Size = new Size(16, 16);
			box.SkinName = owner == null ? string.Empty : owner.CheckBoxSkin;
			return box;
		}

		/// <summary>Puts the check box in the first cell (or the item) and ties it to Checked.</summary>
		protected virtual void InitCheckBox(GCheckBox checkBox)
		{
			this.checkBox = checkBox;
			if (checkBox.Parent == null)
			{
				if (subItems.Count > 0)
				{
					GCustomListViewSubItem cell = subItems[0];
					cell.GControls.Add(checkBox);
					checkBox.Location = new Point((cell.Width - checkBox.Width) / 2, (cell.Height - checkBox.Height) / 2);
					checkBox.Anchor = AnchorStyles.None;
				}
				else
				{
					GControls.Add(checkBox);
					checkBox.Location = new Point(4, (Height - checkBox.Height) / 2);
					checkBox.Anchor = AnchorStyles.Left;
				}
			}
			checkBox.Checked = isChecked;
			checkBox.CheckedChanged += delegate { Checked = checkBox.Checked; };
		}

		/// <summary>Lays the sub-items out side by side in the list's column widths.</summary>
		internal virtual void LayoutSubItems()
		{
			int x = 0;
			for (int i = 0; i < subItems.Count; i++)
			{
				GCustomListViewSubItem cell = subItems[i];
				if (IsTile)
				{
					cell.Visible = false;
					continue;
				}
				int width = owner == null ? cell.Width : owner.GetColumnWidth(i, cell.Width);
				if (i == subItems.Count - 1 && owner != null && owner.FullLastColumnWidth)
					width = Math.Max(width, Width - x);
				cell.Bounds = new Rectangle(x, 0, width, Height);
				cell.Visible = width > 0;
				x += width;
			}
		}

		/// <summary>Where a part of the item lies: the icon (thumbnail), the label, or all of it.</summary>
		public Rectangle GetPortionRect(ItemBoundsPortion portion)
		{
			Rectangle client = ClientRectangle;
			if (portion == ItemBoundsPortion.Entire || portion == ItemBoundsPortion.ItemOnly)
				return client;
			Rectangle icon;
			if (IsTile)
			{
				int labelHeight = Text.Length == 0 ? 0 : Font.Height + 4;
				int side = Math.Max(0, Math.Min(client.Width, client.Height - labelHeight));
				icon = new Rectangle((client.Width - side) / 2, 0, side, side);
				return portion == ItemBoundsPortion.Icon ? icon
					: new Rectangle(0, icon.Bottom, client.Width, client.Height - icon.Bottom);
			}
			// In details the label is the column that shows the item's text.
			GCustomListViewSubItem name = portion == ItemBoundsPortion.Label && Text.Length > 0 ? subItems.Find(c => c.VisibleCore && c.Text == Text) : null;
			if (name != null)
				return name.Bounds;
			icon = subItems.Count > 0 ? subItems[0].Bounds : new Rectangle(0, 0, client.Height, client.Height);
			return portion == ItemBoundsPortion.Icon ? icon
				: new Rectangle(icon.Right, 0, Math.Max(0, client.Width - icon.Right), client.Height);
		}

		/// <summary>Opens an editor over the item's label; its end raises AfterLabelEdit.</summary>
		public void ShowEditor()
		{
			if (editor != null)
				return;
			Rectangle label = GetPortionRect(ItemBoundsPortion.Label);
			editor = new GTextBox();
			editor.Font = Font;
			editor.Text = Text;
			GControls.Add(editor);
			editor.Bounds = new Rectangle(label.X, label.Y + Math.Max(0, (label.Height - editor.Height) / 2), label.Width, editor.Height);
			editor.BringToFront();
			editor.KeyDown += delegate (object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
				{
					e.Handled = true;
					EndEditor(e.KeyCode == Keys.Escape);
				}
			};
			editor.Leave += delegate { EndEditor(false); };
			editor.Focus();
			editor.SelectAll();
		}

		private void EndEditor(bool cancel)
		{
			GTextBox box = editor;
			if (box == null)
				return;
			editor = null;
			string text = box.Text;
			GControls.Remove(box);
			box.Dispose();
			LabelEditEventArgs args = new LabelEditEventArgs(Index, cancel || text == Text ? null : text);
			OnAfterLabelEdit(args);
			if (!args.CancelEdit && args.Label != null)
				Text = args.Label;
			owner?.Focus();
		}

		protected virtual void OnAfterLabelEdit(LabelEditEventArgs e)
		{
			owner?.OnItemLabelEdit(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			Hook(e.Control);
		}

		/// <summary>Mouse actions on the item's children count as actions on the item.</summary>
		private void Hook(Control child)
		{
			child.MouseDown += ChildMouseDown;
			child.MouseMove += ChildMouseMove;
			child.MouseUp += ChildMouseUp;
			child.MouseDoubleClick += ChildMouseDoubleClick;
			child.MouseEnter += delegate { UpdateColors(); };
			child.MouseLeave += delegate { UpdateColors(); };
			child.ControlAdded += delegate (object sender, ControlEventArgs e) { Hook(e.Control); };
			foreach (Control c in child.Controls)
				Hook(c);
		}

		private bool Forwarded(object sender, MouseEventArgs e, out MouseEventArgs args)
		{
			Control c = (Control)sender;
			args = null;
			for (Control p = c; p != null && p != this; p = p.Parent)
				if (p == checkBox || p == editor)
					return false;
			Point point = PointToClient(c.PointToScreen(e.Location));
			args = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
			return true;
		}

		private void ChildMouseDown(object sender, MouseEventArgs e)
		{
			MouseEventArgs args;
			if (Forwarded(sender, e, out args))
				OnMouseDown(args);
		}

		private void ChildMouseMove(object sender, MouseEventArgs e)
		{
			MouseEventArgs args;
			if (Forwarded(sender, e, out args))
				OnMouseMove(args);
		}

		private void ChildMouseUp(object sender, MouseEventArgs e)
		{
			MouseEventArgs args;
			if (Forwarded(sender, e, out args))
				OnMouseUp(args);
		}

		private void ChildMouseDoubleClick(object sender, MouseEventArgs e)
		{
			MouseEventArgs args;
			if (Forwarded(sender, e, out args))
				OnMouseDoubleClick(args);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			leftDown = e.Button == MouseButtons.Left;
			dragStarted = false;
			downPoint = e.Location;
			base.OnMouseDown(e);
			owner?.OnItemMouseDown(this, e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Size drag = SystemInformation.DragSize;
			if (leftDown && !dragStarted && owner != null && selected
				&& (Math.Abs(e.X - downPoint.X) > drag.Width || Math.Abs(e.Y - downPoint.Y) > drag.Height))
			{
				dragStarted = true;
				owner.OnItemDragStart(this);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			bool dragged = dragStarted;
			leftDown = dragStarted = false;
			base.OnMouseUp(e);
			owner?.OnItemMouseUp(this, e, dragged);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			owner?.OnItemDoubleClick(this, e);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			UpdateColors();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			UpdateColors();
		}

		/// <summary>Takes the row colors for the selected, hot or zebra state from the list.</summary>
		internal void UpdateColors()
		{
			if (owner == null || IsDisposed)
				return;
			bool hot = IsHandleCreated && ClientRectangle.Contains(PointToClient(MousePosition));
			stateBackColor = owner.GetItemBackColor(this, hot);
			Color fore = owner.GetItemForeColor(this, hot);
			if (ForeColor != fore)
				ForeColor = fore;
			Invalidate(true);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			if (!stateBackColor.IsEmpty && !IsTile)
			{
				using (SolidBrush brush = new SolidBrush(stateBackColor))
					e.Graphics.FillRectangle(brush, ClientRectangle);
			}
			if (owner == null)
				return;
			if (IsTile)
			{
				if (selected && owner.BorderSelect)
					using (Pen pen = new Pen(owner.HighlightBackColor, 2))
						e.Graphics.DrawRectangle(pen, 1, 1, Width - 2, Height - 2);
				else if (!stateBackColor.IsEmpty)
					using (SolidBrush brush = new SolidBrush(stateBackColor))
						e.Graphics.FillRectangle(brush, ClientRectangle);
				return;
			}
			using (Pen pen = new Pen(owner.GridLinesColor))
			{
				if ((owner.GridLines & ListViewGridLines.Horizontal) != 0)
					e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
				if ((owner.GridLines & ListViewGridLines.ColumnLines) != 0)
					foreach (GCustomListViewSubItem cell in subItems)
						if (cell.Visible)
							e.Graphics.DrawLine(pen, cell.Right - 1, 0, cell.Right - 1, Height);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// A tile shows its text under the icon; its cells show only in the details view.
			if ((subItems.Count == 0 || IsTile) && Text.Length > 0)
			{
				Rectangle label = GetPortionRect(IsTile ? ItemBoundsPortion.Label : ItemBoundsPortion.Entire);
				if (!IsTile && checkBox != null && checkBox.Visible)
					label = new Rectangle(checkBox.Right + 4, 0, Math.Max(0, Width - checkBox.Right - 4), Height);
				TextRenderer.DrawText(e.Graphics, Text, Font, label, ForeColor, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine
					| TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | (IsTile ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left));
			}
			base.OnPaint(e);
		}
	}
}
