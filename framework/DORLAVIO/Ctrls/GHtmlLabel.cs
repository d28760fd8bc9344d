using System;
using System.Net;
using System.Text.RegularExpressions;

namespace DORLAVIO.Ctrls
{
	/// <summary>A label whose Text may hold simple HTML; it shows the text without the tags.</summary>
	public class GHtmlLabel : GLabel
	{
		protected override void DrawText(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Drawing.Color color)
		{
			System.Windows.Forms.TextRenderer.DrawText(g, ToPlainText(Text), Font, bounds, color, GetTextFormatFlags());
		}

		/// <summary>Drops the tags of an HTML fragment, turning br, p and div ends into line breaks.</summary>
		internal static string ToPlainText(string html)
		{
			string text = Regex.Replace(html ?? string.Empty, @"<(script|style)[^>]*>.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<br\s*/?>|</p>|</div>|</li>|</h\d>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<[^>]+>", string.Empty);
			return WebUtility.HtmlDecode(text).Trim();
		}
	}
}
