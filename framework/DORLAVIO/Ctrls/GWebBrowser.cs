using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>Shows an HTML document's text (tags dropped, paragraphs kept) in a read-only box.</summary>
	public class GWebBrowser : GControl
	{
		private readonly TextBox box = new TextBox();
		private string documentText = string.Empty;

		public GWebBrowser()
		{
			box.Multiline = true;
			box.ReadOnly = true;
			box.ScrollBars = ScrollBars.Vertical;
			box.BorderStyle = BorderStyle.None;
			box.BackColor = SystemColors.Window;
			box.Dock = DockStyle.Fill;
			Controls.Add(box);
		}

		[Browsable(false)]
		public string DocumentText
		{
			get { return documentText; }
			set
			{
				documentText = value ?? string.Empty;
				box.Text = GHtmlLabel.ToPlainText(documentText).Replace("\n", "\r\n");
			}
		}
	}
}
