using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>A label whose text, or the part of it in LinkArea, is a link.</summary>
	public class GLinkLabel : GLabel
	{
		private LinkArea linkArea = new LinkArea(0, -1);
		private bool visited;

		public event GLinkLabelLinkClickedEventHandler LinkClicked;

		public GLinkLabel()
		{
			Cursor = Cursors.Hand;
		}

		public Color LinkColor { get; set; } = Color.FromArgb(0, 0, 255);

		public Color ActiveLinkColor { get; set; } = Color.Red;

		public Color VisitedLinkColor { get; set; } = Color.FromArgb(128, 0, 128);

		public Color DisabledLinkColor { get; set; } = Color.FromArgb(133, 133, 133);

		[DefaultValue(LinkBehavior.SystemDefault)]
		public LinkBehavior LinkBehavior { get; set; }

		public LinkArea LinkArea
		{
			get { return linkArea; }
			set { linkArea = value; Invalidate(); }
		}

		public override bool Pressable
		{
			get { return true; }
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (Enabled)
			{
				visited = true;
				Invalidate();
				LinkClicked?.Invoke(this, new GLinkLabelLinkClickedEventArgs(e.Button));
			}
		}

		protected override void DrawText(Graphics g, Rectangle bounds, Color color)
		{
			Color link = !Enabled ? DisabledLinkColor : Pressed ? ActiveLinkColor : visited ? VisitedLinkColor : LinkColor;
			bool underline = LinkBehavior == LinkBehavior.AlwaysUnderline || LinkBehavior == LinkBehavior.SystemDefault
				|| (LinkBehavior == LinkBehavior.HoverUnderline && Hot);
			int start = Math.Max(0, Math.Min(linkArea.Start, Text.Length));
			int length = linkArea.Length < 0 ? Text.Length - start : Math.Min(linkArea.Length, Text.Length - start);
			using (Font font = new Font(Font, underline ? Font.Style | FontStyle.Underline : Font.Style))
			{
				if (start == 0 && length == Text.Length)
				{
					// A whole-text link may hold simple HTML (the iTunes tools put the phone's name in a font tag).
					TextRenderer.DrawText(g, GHtmlLabel.ToPlainText(Text), font, bounds, link, GetTextFormatFlags());
					return;
				}
				// Text before the link, the link, then the rest, on one line.
				TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
				int x = bounds.X;
				string[] parts = { Text.Substring(0, start), Text.Substring(start, length), Text.Substring(start + length) };
				for (int i = 0; i < parts.Length; i++)
				{
					if (parts[i].Length == 0)
						continue;
					Font partFont = i == 1 ? font : Font;
					TextRenderer.DrawText(g, parts[i], partFont, new Rectangle(x, bounds.Y, Math.Max(0, bounds.Right - x), bounds.Height), i == 1 ? link : color, flags);
					x += TextRenderer.MeasureText(g, parts[i], partFont, Size.Empty, flags).Width;
				}
			}
		}
	}
}
