using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>A transparent text label.</summary>
	public class GLabel : GControl
	{
		private ContentAlignment textAlign = ContentAlignment.TopLeft;
		private bool wordWrap = true;
		private bool autoEllipsis;
		private bool autoHeight;

		public GLabel()
		{
			SetStyle(ControlStyles.Selectable, false);
			BackColor = Color.Transparent;
		}

		[DefaultValue(ContentAlignment.TopLeft)]
		public virtual ContentAlignment TextAlign
		{
			get { return textAlign; }
			set { textAlign = value; Invalidate(); }
		}

		[DefaultValue(true)]
		public bool WordWrap
		{
			get { return wordWrap; }
			set { wordWrap = value; AdjustSize(); Invalidate(); }
		}

		[DefaultValue(false)]
		public bool AutoEllipsis
		{
			get { return autoEllipsis; }
			set { autoEllipsis = value; Invalidate(); }
		}

		/// <summary>Keeps the width and makes the height fit the wrapped text, unless the dock sets the height.</summary>
		[DefaultValue(false)]
		public bool AutoHeight
		{
			get { return autoHeight; }
			set { autoHeight = value; AdjustSize(); }
		}

		[DefaultValue(EllipsisPosition.End)]
		public EllipsisPosition EllipsisPosition { get; set; }

		[DefaultValue(false)]
		public bool UseCompatibleTextRendering { get; set; }

		[DefaultValue(TextRenderingHint.SystemDefault)]
		public TextRenderingHint TextRenderingHint { get; set; }

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { base.AutoSize = value; AdjustSize(); }
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			Size size = TextRenderer.MeasureText(Text.Length == 0 ? " " : Text, Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPrefix);
			return new Size(size.Width + Padding.Horizontal, size.Height + Padding.Vertical);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			AdjustSize();
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			AdjustSize();
			base.OnFontChanged(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (autoHeight && !AutoSize)
				AdjustSize();
		}

		private void AdjustSize()
		{
			if (AutoSize)
			{
				Size = GetPreferredSize(Size.Empty);
			}
			else if (autoHeight && Dock != DockStyle.Fill && Dock != DockStyle.Left && Dock != DockStyle.Right)
			{
				int width = Math.Max(1, Width - Padding.Horizontal);
				Size size = TextRenderer.MeasureText(Text.Length == 0 ? " " : Text, Font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
				int height = size.Height + Padding.Vertical;
				if (Height != height)
					Height = height;
			}
		}

		/// <summary>The flags that place the text as TextAlign, WordWrap and AutoEllipsis say.</summary>
		protected TextFormatFlags GetTextFormatFlags()
		{
			TextFormatFlags flags = TextFormatFlags.NoPrefix;
			switch (textAlign)
			{
				case ContentAlignment.TopCenter: flags |= TextFormatFlags.HorizontalCenter; break;
				case ContentAlignment.TopRight: flags |= TextFormatFlags.Right; break;
				case ContentAlignment.MiddleLeft: flags |= TextFormatFlags.VerticalCenter; break;
				case ContentAlignment.MiddleCenter: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter; break;
				case ContentAlignment.MiddleRight: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right; break;
				case ContentAlignment.BottomLeft: flags |= TextFormatFlags.Bottom; break;
				case ContentAlignment.BottomCenter: flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter; break;
				case ContentAlignment.BottomRight: flags |= TextFormatFlags.Bottom | TextFormatFlags.Right; break;
			}
			flags |= wordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
			if (autoEllipsis)
				flags |= TextFormatFlags.EndEllipsis;
			return flags;
		}

		protected virtual void DrawText(Graphics g, Rectangle bounds, Color color)
		{
			if (TextRenderingHint != TextRenderingHint.SystemDefault)
				g.TextRenderingHint = TextRenderingHint;
			TextRenderer.DrawText(g, Text, Font, bounds, color, GetTextFormatFlags());
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle bounds = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
			DrawText(e.Graphics, bounds, Enabled ? ForeColor : SystemColors.GrayText);
			base.OnPaint(e);
		}
	}
}
