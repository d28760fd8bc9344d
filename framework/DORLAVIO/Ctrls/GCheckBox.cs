using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ContentAlignment = System.Drawing.ContentAlignment;
using DORLAVIO.Engine;

namespace DORLAVIO.Ctrls
{
	/// <summary>A check box; SkinName "RadioButton" draws it as a round radio mark.</summary>
	public class GCheckBox : GButton
	{
		private CheckState checkState = CheckState.Unchecked;

		public GCheckBox()
		{
			AutoCheck = true;
			UseSysBackground = false;
			ContentLayout = ContentAlignment.MiddleLeft;
			BackColor = Color.Transparent;
		}

		[DefaultValue(true)]
		public new bool AutoCheck
		{
			get { return base.AutoCheck; }
			set { base.AutoCheck = value; }
		}

		[DefaultValue(false)]
		public new bool UseSysBackground
		{
			get { return base.UseSysBackground; }
			set { base.UseSysBackground = value; }
		}

		[DefaultValue(CheckState.Unchecked)]
		public CheckState CheckState
		{
			get { return checkState; }
			set
			{
				if (checkState == value)
					return;
				checkState = value;
				base.Checked = value != CheckState.Unchecked;
				Invalidate();
			}
		}

		[DefaultValue(false)]
		public override bool Checked
		{
			get { return base.Checked; }
			set
			{
				checkState = value ? CheckState.Checked : CheckState.Unchecked;
				base.Checked = value;
			}
		}

		protected virtual bool IsRadio
		{
			get { return SkinName == "RadioButton"; }
		}

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { base.AutoSize = value; if (value) Size = GetPreferredSize(Size.Empty); }
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			Size text = Text.Length == 0 ? Size.Empty : TextRenderer.MeasureText(Text, Font);
			return new Size(GlyphSize + (text.Width > 0 ? Spacing + text.Width : 0) + Padding.Horizontal,
				Math.Max(GlyphSize, text.Height) + Padding.Vertical);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (AutoSize)
				Size = GetPreferredSize(Size.Empty);
			base.OnTextChanged(e);
		}

		private static int GlyphSize
		{
			get { return 13; }
		}

		protected override void PaintButton(Graphics g, Rectangle bounds)
		{
			Image skin = SkinEngine.GetSkinImage(SkinName);
			Image glyph = skin ?? DrawMark();
			PaintCheck(g, bounds, glyph);
			if (skin == null)
				glyph.Dispose();
		}

		/// <summary>The system check or radio mark, as an image.</summary>
		private Image DrawMark()
		{
			Image glyph = new Bitmap(GlyphSize, GlyphSize);
			using (Graphics g = Graphics.FromImage(glyph))
			{
				if (IsRadio)
					RadioButtonRenderer.DrawRadioButton(g, Point.Empty, Checked
						? (Enabled ? RadioButtonState.CheckedNormal : RadioButtonState.CheckedDisabled)
						: (Enabled ? RadioButtonState.UncheckedNormal : RadioButtonState.UncheckedDisabled));
				else
					CheckBoxRenderer.DrawCheckBox(g, Point.Empty, checkState == CheckState.Indeterminate ? CheckBoxState.MixedNormal
						: checkState == CheckState.Checked ? (Enabled ? CheckBoxState.CheckedNormal : CheckBoxState.CheckedDisabled)
						: (Enabled ? CheckBoxState.UncheckedNormal : CheckBoxState.UncheckedDisabled));
			}
			return glyph;
		}

		private void PaintCheck(Graphics g, Rectangle bounds, Image glyph)
		{
			Size textSize = Text.Length == 0 ? Size.Empty : TextRenderer.MeasureText(g, Text, Font);
			int width = glyph.Width + (textSize.Width > 0 ? Spacing + textSize.Width : 0);
			Rectangle box = Align(bounds, new Size(Math.Min(width, bounds.Width), Math.Max(glyph.Height, textSize.Height)), ContentLayout);
			g.DrawImage(glyph, box.X, box.Y + (box.Height - glyph.Height) / 2, glyph.Width, glyph.Height);
			if (textSize.Width > 0)
			{
				Rectangle textRect = new Rectangle(box.X + glyph.Width + Spacing, bounds.Y, Math.Max(0, bounds.Right - box.X - glyph.Width - Spacing), bounds.Height);
				TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
					| (WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine) | (AutoEllipsis ? TextFormatFlags.EndEllipsis : 0);
				TextRenderer.DrawText(g, Text, Font, textRect, Enabled ? ForeColor : SystemColors.GrayText, flags);
			}
		}
	}
}
