using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace ZALRELIN.UI.Register
{
    /// <summary>A label that shows the numbers in its text (e.g. the trial uses left) in NumColor.</summary>
    public class NumColorLabel : GLabel
    {
        public Color NumColor { get; set; } = Color.FromArgb(4, 156, 245);

        /// <summary>Draws word by word, wrapping at the right edge, numbers in NumColor.</summary>
        protected override void DrawText(Graphics g, Rectangle bounds, Color color)
        {
            const TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
            int space = TextRenderer.MeasureText(g, " ", Font, Size.Empty, flags).Width;
            Point at = bounds.Location;
            foreach (string word in Text.Split(' '))
            {
                Size size = TextRenderer.MeasureText(g, word, Font, Size.Empty, flags);
                if (at.X > bounds.Left && at.X + size.Width > bounds.Right)
                    at = new Point(bounds.Left, at.Y + size.Height);
                TextRenderer.DrawText(g, word, Font, at, Regex.IsMatch(word, @"^\d+$") ? NumColor : color, flags);
                at.X += size.Width + space;
            }
        }
    }
}
