using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ContentAlignment = System.Drawing.ContentAlignment;
using DORLAVIO.Engine;
using DORLAVIO.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// A push button with an optional glyph; with AutoCheck it toggles, and buttons sharing a
	/// GroupIndex in one container check one at a time.
	/// </summary>
	public class GButton : GControl, IButtonControl
	{
		private string glyphSkin = string.Empty;
		private bool isChecked;
		private bool isDefault;
		private int groupIndex;
		private Keys keyDown;
		private ContentAlignment contentLayout = ContentAlignment.MiddleCenter;

		public event EventHandler CheckedChanged;

		public GButton()
		{
			SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, true);
			SetStyle(ControlStyles.StandardDoubleClick, false);
		}

		protected override Size DefaultSize
		{
			get { return new Size(75, 23); }
		}

		[DefaultValue("")]
		public string GlyphSkin
		{
			get { return glyphSkin; }
			set { glyphSkin = value ?? string.Empty; Invalidate(); }
		}

		[DefaultValue(TextGlyphRelation.CENTER)]
		public TextGlyphRelation TextGlyphRelation { get; set; }

		[DefaultValue(ContentAlignment.MiddleCenter)]
		public ContentAlignment ContentLayout
		{
			get { return contentLayout; }
			set { contentLayout = value; Invalidate(); }
		}

		[DefaultValue(4)]
		public int Spacing { get; set; } = 4;

		public Color ShadowColor { get; set; } = Color.Empty;

		/// <summary>Draws the system button face when the background skin has no image.</summary>
		[DefaultValue(true)]
		public bool UseSysBackground { get; set; } = true;

		[DefaultValue(false)]
		public bool WordWrap { get; set; }

		[DefaultValue(false)]
		public bool AutoEllipsis { get; set; }

		[DefaultValue(false)]
		public bool AutoCheck { get; set; }

		[DefaultValue(0)]
		public int GroupIndex
		{
			get { return groupIndex; }
			set { groupIndex = value; }
		}

		[DefaultValue(false)]
		public virtual bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				if (value && groupIndex != 0)
					UncheckGroup();
				Invalidate();
				OnCheckedChanged(EventArgs.Empty);
			}
		}

		[DefaultValue(DialogResult.None)]
		public DialogResult DialogResult { get; set; }

		public override bool Pressable
		{
			get { return true; }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}

		public void NotifyDefault(bool value)
		{
			isDefault = value;
			Invalidate();
		}

		public void PerformClick()
		{
			if (Enabled)
				OnClick(EventArgs.Empty);
		}

		/// <summary>What a click does to Checked when AutoCheck is on.</summary>
		protected virtual void Toggle()
		{
			Checked = groupIndex != 0 || !Checked;
		}

		protected virtual void OnCheckedChanged(EventArgs e)
		{
			CheckedChanged?.Invoke(this, e);
		}

		protected override void OnClick(EventArgs e)
		{
			if (AutoCheck)
				Toggle();
			Form form = FindForm();
			if (form != null && DialogResult != DialogResult.None)
				form.DialogResult = DialogResult;
			base.OnClick(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			keyDown = e.KeyCode;
			base.OnKeyDown(e);
		}

		/// <summary>Clicks on the key-up of a Space or Enter pressed on the button, not of one pressed in another window.</summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			bool down = e.KeyCode == keyDown;
			keyDown = Keys.None;
			if (down && (e.KeyCode == Keys.Space || e.KeyCode == Keys.Enter))
				PerformClick();
		}

		private void UncheckGroup()
		{
			if (ParentControl == null)
				return;
			foreach (Control sibling in ParentControl.Controls)
			{
				GButton button = sibling as GButton;
				if (button != null && button != this && button.groupIndex == groupIndex)
					button.Checked = false;
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			if (UseSysBackground && SkinEngine.GetSkinImage(BackgroundSkin) == null)
			{
				PushButtonState state = !Enabled ? PushButtonState.Disabled : (Pressed || Checked) ? PushButtonState.Pressed
					: Hot ? PushButtonState.Hot : isDefault ? PushButtonState.Default : PushButtonState.Normal;
				ButtonRenderer.DrawButton(e.Graphics, ClientRectangle, state);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			PaintButton(e.Graphics, new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical));
			base.OnPaint(e);
		}

		protected virtual void PaintButton(Graphics g, Rectangle bounds)
		{
			PaintContent(g, bounds, SkinEngine.GetSkinImage(glyphSkin));
		}

		/// <summary>Draws glyph and text placed by ContentLayout, TextGlyphRelation and Spacing.</summary>
		protected void PaintContent(Graphics g, Rectangle bounds, Image glyph)
		{
			TextFormatFlags flags = TextFormatFlags.NoPrefix | (WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine)
				| (AutoEllipsis ? TextFormatFlags.EndEllipsis : 0);
			Size glyphSize = glyph == null ? Size.Empty : glyph.Size;
			Size textSize = Text.Length == 0 ? Size.Empty : TextRenderer.MeasureText(g, Text, Font, new Size(bounds.Width, int.MaxValue), flags);
			bool above = TextGlyphRelation == TextGlyphRelation.GlyphAboveText;
			bool textFirst = TextGlyphRelation == TextGlyphRelation.TEXT_BEFORE_GLYPH;
			bool overlay = TextGlyphRelation == TextGlyphRelation.CENTER;
			int gap = glyph != null && textSize.Width > 0 ? Spacing : 0;
			Size content = overlay ? new Size(Math.Max(glyphSize.Width, textSize.Width), Math.Max(glyphSize.Height, textSize.Height))
				: above ? new Size(Math.Max(glyphSize.Width, textSize.Width), glyphSize.Height + gap + textSize.Height)
				: new Size(glyphSize.Width + gap + textSize.Width, Math.Max(glyphSize.Height, textSize.Height));
			content.Width = Math.Min(content.Width, bounds.Width);
			Rectangle box = Align(bounds, content, contentLayout);
			Rectangle glyphRect, textRect;
			if (overlay)
			{
				glyphRect = Align(box, glyphSize, ContentAlignment.MiddleCenter);
				textRect = box;
			}
			else if (above)
			{
				glyphRect = new Rectangle(box.X + (box.Width - glyphSize.Width) / 2, box.Y, glyphSize.Width, glyphSize.Height);
				textRect = new Rectangle(box.X, glyphRect.Bottom + gap, box.Width, textSize.Height);
			}
			else
			{
				int textWidth = Math.Max(0, box.Width - glyphSize.Width - gap);
				int glyphX = textFirst ? box.X + textWidth + gap : box.X;
				glyphRect = new Rectangle(glyphX, box.Y + (box.Height - glyphSize.Height) / 2, glyphSize.Width, glyphSize.Height);
				textRect = new Rectangle(textFirst ? box.X : glyphRect.Right + gap, box.Y, textWidth, box.Height);
			}
			if (glyph != null)
				g.DrawImage(glyph, glyphRect);
			if (textSize.Width > 0)
			{
				flags |= TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
				if (!ShadowColor.IsEmpty)
				{
					Rectangle shadow = textRect;
					shadow.Offset(1, 1);
					TextRenderer.DrawText(g, Text, Font, shadow, ShadowColor, flags);
				}
				TextRenderer.DrawText(g, Text, Font, textRect, Enabled ? ForeColor : SystemColors.GrayText, flags);
			}
		}

		internal static Rectangle Align(Rectangle bounds, Size size, ContentAlignment alignment)
		{
			int x = bounds.X, y = bounds.Y;
			if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
				x += (bounds.Width - size.Width) / 2;
			else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
				x += bounds.Width - size.Width;
			if ((alignment & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
				y += (bounds.Height - size.Height) / 2;
			else if ((alignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
				y += bounds.Height - size.Height;
			return new Rectangle(x, y, size.Width, size.Height);
		}
	}
}
