using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace DORLAVIO.Ctrls
{
	/// <summary>A framed group of controls with its Text as caption.</summary>
	public class GGroupBox : GScrollableControl
	{
		public GGroupBox()
		{
			BackColor = Color.Transparent;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			GroupBoxRenderer.DrawGroupBox(e.Graphics, ClientRectangle, Text, Font, ForeColor,
				TextFormatFlags.Left | TextFormatFlags.NoPrefix, Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled);
			base.OnPaint(e);
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e);
		}
	}
}
