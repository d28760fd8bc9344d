using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>One cell of a list item: its Text, or the controls put in it, in a column's width.</summary>
	public class GCustomListViewSubItem : GScrollableControl
	{
		public GCustomListViewSubItem()
		{
			SetStyle(ControlStyles.Selectable, false);
			BackColor = Color.Transparent;
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(4, 0, Width - 8, Height), ForeColor,
				TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
			base.OnPaint(e);
		}
	}
}
