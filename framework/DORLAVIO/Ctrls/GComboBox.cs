using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>A bordered combo box (a ComboBox inside) whose highlighted entry colors DrawItem picks.</summary>
	public class GComboBox : GControl
	{
		private readonly ComboBox box = new ComboBox();

		public event EventHandler SelectedIndexChanged;
		public event SkinDrawItemEventHandler DrawItem;

		public GComboBox()
		{
			SetStyle(ControlStyles.Selectable, true);
			BorderStyle = BorderStyle.FixedSingle;
			box.FlatStyle = FlatStyle.Flat;
			box.DrawMode = DrawMode.OwnerDrawFixed;
			box.DrawItem += Box_DrawItem;
			box.SelectedIndexChanged += delegate (object sender, EventArgs e) { OnSelectedIndexChanged(e); };
			box.TextChanged += delegate (object sender, EventArgs e) { OnTextChanged(e); };
			box.KeyDown += delegate (object sender, KeyEventArgs e) { OnKeyDown(e); };
			box.MouseEnter += delegate (object sender, EventArgs e) { OnMouseEnter(e); };
			box.MouseLeave += delegate (object sender, EventArgs e) { OnMouseLeave(e); };
			box.GotFocus += delegate { Invalidate(); };
			box.LostFocus += delegate { Invalidate(); };
			Controls.Add(box);
		}

		protected override Size DefaultSize
		{
			get { return new Size(121, 24); }
		}

		[Browsable(false)]
		public ComboBox.ObjectCollection Items
		{
			get { return box.Items; }
		}

		[Browsable(false)]
		public int SelectedIndex
		{
			get { return box.SelectedIndex; }
			set { box.SelectedIndex = value; }
		}

		[Browsable(false)]
		public object SelectedItem
		{
			get { return box.SelectedItem; }
			set { box.SelectedItem = value; }
		}

		public override string Text
		{
			get { return box.Text; }
			set { box.Text = value; }
		}

		[DefaultValue(ComboBoxStyle.DropDown)]
		public ComboBoxStyle DropDownStyle
		{
			get { return box.DropDownStyle; }
			set { box.DropDownStyle = value; }
		}

		[DefaultValue(8)]
		public int MaxDropDownItems
		{
			get { return box.MaxDropDownItems; }
			set { box.MaxDropDownItems = value; }
		}

		public int ItemHeight
		{
			get { return box.ItemHeight; }
			set { box.ItemHeight = value; }
		}

		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlign { get; set; }

		[DefaultValue(17)]
		public int ButtonWidth { get; set; } = 17;

		public override bool Focused
		{
			get { return box.Focused; }
		}

		public override bool Pressable
		{
			get { return true; }
		}

		public void BeginUpdate()
		{
			box.BeginUpdate();
		}

		public void EndUpdate()
		{
			box.EndUpdate();
		}

		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			SelectedIndexChanged?.Invoke(this, e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			box.Focus();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			box.Enabled = Enabled;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			box.Font = Font;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			box.Bounds = new Rectangle(1, Math.Max(0, (Height - box.Height) / 2), Math.Max(1, Width - 2), box.Height);
		}

		private void Box_DrawItem(object sender, DrawItemEventArgs e)
		{
			Color back = box.BackColor, fore = ForeColor;
			if ((e.State & DrawItemState.Selected) != 0)
			{
				SkinDrawItemEventArgs args = new SkinDrawItemEventArgs(SystemColors.Highlight, SystemColors.HighlightText);
				DrawItem?.Invoke(this, args);
				back = args.BackColor;
				fore = args.ForeColor;
			}
			using (SolidBrush brush = new SolidBrush(back))
				e.Graphics.FillRectangle(brush, e.Bounds);
			if (e.Index >= 0)
			{
				TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
					| (TextAlign == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextAlign == HorizontalAlignment.Right ? TextFormatFlags.Right : 0);
				TextRenderer.DrawText(e.Graphics, box.GetItemText(box.Items[e.Index]), Font, e.Bounds, fore, flags);
			}
		}

		protected override void OnPaintBorder(SkinPaintEventArgs e)
		{
			using (Pen pen = new Pen(Focused ? SystemColors.Highlight : BorderColor))
				e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
		}
	}
}
