using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>A bordered text box (a TextBox inside) with a grey placeholder text while empty.</summary>
	public class GTextBox : GControl
	{
		private readonly TextBox box = new TextBox();
		private readonly Label placeHolder = new Label();
		private bool showBorder = true;

		public GTextBox()
		{
			SetStyle(ControlStyles.Selectable, true);
			BorderStyle = BorderStyle.FixedSingle;
			BackColor = SystemColors.Window;
			box.BorderStyle = BorderStyle.None;
			placeHolder.ForeColor = SystemColors.GrayText;
			placeHolder.Visible = false;
			placeHolder.MouseDown += delegate { box.Focus(); };
			box.TextChanged += delegate (object sender, EventArgs e) { UpdatePlaceHolder(); OnTextChanged(e); };
			box.KeyDown += delegate (object sender, KeyEventArgs e) { OnKeyDown(e); };
			box.KeyPress += delegate (object sender, KeyPressEventArgs e) { e.Handled = NumberOnly && !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar); if (!e.Handled) OnKeyPress(e); };
			box.KeyUp += delegate (object sender, KeyEventArgs e) { OnKeyUp(e); };
			box.Click += delegate (object sender, EventArgs e) { OnClick(e); };
			box.DoubleClick += delegate (object sender, EventArgs e) { OnDoubleClick(e); };
			box.MouseEnter += delegate (object sender, EventArgs e) { OnMouseEnter(e); };
			box.MouseLeave += delegate (object sender, EventArgs e) { OnMouseLeave(e); };
			box.GotFocus += delegate { UpdatePlaceHolder(); Invalidate(); };
			box.LostFocus += delegate { UpdatePlaceHolder(); Invalidate(); };
			Controls.Add(placeHolder);
			Controls.Add(box);
		}

		protected override Size DefaultSize
		{
			get { return new Size(100, 24); }
		}

		public override string Text
		{
			get { return box.Text; }
			set { box.Text = value; }
		}

		[DefaultValue(false)]
		public bool Multiline
		{
			get { return box.Multiline; }
			set { box.Multiline = value; box.AcceptsReturn = value; PlaceBox(); }
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return box.ReadOnly; }
			set { box.ReadOnly = value; }
		}

		[DefaultValue(RichTextBoxScrollBars.None)]
		public RichTextBoxScrollBars ScrollBars
		{
			get
			{
				switch (box.ScrollBars)
				{
					case System.Windows.Forms.ScrollBars.Horizontal: return RichTextBoxScrollBars.Horizontal;
					case System.Windows.Forms.ScrollBars.Vertical: return RichTextBoxScrollBars.Vertical;
					case System.Windows.Forms.ScrollBars.Both: return RichTextBoxScrollBars.Both;
					default: return RichTextBoxScrollBars.None;
				}
			}
			set
			{
				switch (value)
				{
					case RichTextBoxScrollBars.Horizontal:
					case RichTextBoxScrollBars.ForcedHorizontal: box.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal; break;
					case RichTextBoxScrollBars.Vertical:
					case RichTextBoxScrollBars.ForcedVertical: box.ScrollBars = System.Windows.Forms.ScrollBars.Vertical; break;
					case RichTextBoxScrollBars.Both:
					case RichTextBoxScrollBars.ForcedBoth: box.ScrollBars = System.Windows.Forms.ScrollBars.Both; break;
					default: box.ScrollBars = System.Windows.Forms.ScrollBars.None; break;
				}
			}
		}

		[DefaultValue("")]
		public string PlaceHolderText
		{
			get { return placeHolder.Text; }
			set { placeHolder.Text = value; UpdatePlaceHolder(); }
		}

		/// <summary>Only digits can be typed.</summary>
		[DefaultValue(false)]
		public bool NumberOnly { get; set; }

		[DefaultValue(32767)]
		public int MaxLength
		{
			get { return box.MaxLength; }
			set { box.MaxLength = value; }
		}

		public char PasswordChar
		{
			get { return box.PasswordChar; }
			set { box.PasswordChar = value; }
		}

		[Browsable(false)]
		public int SelStart
		{
			get { return box.SelectionStart; }
			set { box.SelectionStart = value; }
		}

		[Browsable(false)]
		public int TextLength
		{
			get { return box.TextLength; }
		}

		[DefaultValue(true)]
		public bool ShowBorder
		{
			get { return showBorder; }
			set { showBorder = value; PlaceBox(); Invalidate(); }
		}

		public override bool Focused
		{
			get { return box.Focused; }
		}

		public override bool Pressable
		{
			get { return true; }
		}

		public void SelectAll()
		{
			box.SelectAll();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			box.Focus();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			PlaceBox();
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			Color color = BackColor.A == 255 ? BackColor : SystemColors.Window;
			box.BackColor = placeHolder.BackColor = color;
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			box.ForeColor = ForeColor;
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			box.Enabled = Enabled;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			PlaceBox();
		}

		private void PlaceBox()
		{
			int edge = showBorder && BorderStyle != BorderStyle.None ? 3 : 1;
			int width = Math.Max(1, Width - 2 * edge);
			if (box.Multiline)
				box.Bounds = new Rectangle(edge, edge, width, Math.Max(1, Height - 2 * edge));
			else
				box.Bounds = new Rectangle(edge, Math.Max(0, (Height - box.Height) / 2), width, box.Height);
			// Mono's Label draws no line that does not fit whole: a one-line hint takes the inner height, centred as the box.
			placeHolder.Bounds = box.Multiline ? box.Bounds : new Rectangle(edge, edge, width, Math.Max(box.Height, Height - 2 * edge));
			placeHolder.TextAlign = box.Multiline ? ContentAlignment.TopLeft : ContentAlignment.MiddleLeft;
		}

		private void UpdatePlaceHolder()
		{
			placeHolder.Visible = placeHolder.Text.Length > 0 && box.TextLength == 0 && !box.Focused;
			if (placeHolder.Visible)
				placeHolder.BringToFront();
		}

		protected override void OnPaintBorder(SkinPaintEventArgs e)
		{
			if (!showBorder)
				return;
			using (Pen pen = new Pen(Focused ? SystemColors.Highlight : BorderColor))
				e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
		}
	}
}
