using System;
using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// Message boxes with the program's own button texts and an optional check box. Closing one
	/// from its title bar answers like its last button (No or Cancel).
	/// </summary>
	public static class MsgBox
	{
		/// <summary>While set, closing a Yes/No box gives Cancel instead of No, so only the No button answers No.</summary>
		public static bool IgnoreDialogResultNo { get; set; }

		public static DialogResult Show(string text)
		{
			return Show(text, MessageBoxButtons.OK);
		}

		public static DialogResult Show(string text, MessageBoxButtons buttons)
		{
			return Show(text, buttons, MessageBoxIcon.None);
		}

		public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			bool check;
			return Show(null, text, buttons, icon, null, null, null, false, out check, false);
		}

		public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon, string button1Text, string button2Text)
		{
			bool check;
			return Show(null, text, buttons, icon, button1Text, button2Text, null, false, out check, false);
		}

		public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon, string button1Text, string button2Text, string checkText)
		{
			bool check;
			return Show(null, text, buttons, icon, button1Text, button2Text, checkText, !string.IsNullOrEmpty(checkText), out check, false);
		}

		public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon, string button1Text, string button2Text,
			out bool isChecked, string checkText, bool showCheck)
		{
			return Show(null, text, buttons, icon, button1Text, button2Text, checkText, showCheck, out isChecked, false);
		}

		public static DialogResult ShowHEICMessageBox(string text, MessageBoxButtons buttons, MessageBoxIcon icon, bool topMost)
		{
			bool check;
			return Show(null, text, buttons, icon, null, null, null, false, out check, topMost);
		}

		public static DialogResult ShowInfo(string text)
		{
			return ShowInfo(null, text);
		}

		public static DialogResult ShowInfo(IWin32Window owner, string text)
		{
			bool check;
			return Show(owner, text, MessageBoxButtons.OK, MessageBoxIcon.Information, null, null, null, false, out check, false);
		}

		public static DialogResult ShowWarn(string text)
		{
			return ShowWarn(null, text);
		}

		public static DialogResult ShowWarn(IWin32Window owner, string text)
		{
			bool check;
			return Show(owner, text, MessageBoxButtons.OK, MessageBoxIcon.Warning, null, null, null, false, out check, false);
		}

		public static DialogResult ShowError(string text)
		{
			return ShowError(null, text);
		}

		public static DialogResult ShowError(IWin32Window owner, string text)
		{
			bool check;
			return Show(owner, text, MessageBoxButtons.OK, MessageBoxIcon.Error, null, null, null, false, out check, false);
		}

		public static DialogResult ShowQuestion(string text)
		{
			return ShowQuestion(null, text);
		}

		public static DialogResult ShowQuestion(IWin32Window owner, string text)
		{
			bool check;
			return Show(owner, text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, null, null, null, false, out check, false);
		}

		private static DialogResult[] Results(MessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
				case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
				case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
				case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
				case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
				default: return new[] { DialogResult.OK };
			}
		}

		private static Icon IconOf(MessageBoxIcon icon)
		{
			switch (icon)
			{
				case MessageBoxIcon.Information: return SystemIcons.Information;
				case MessageBoxIcon.Warning: return SystemIcons.Warning;
				case MessageBoxIcon.Error: return SystemIcons.Error;
				case MessageBoxIcon.Question: return SystemIcons.Question;
				default: return null;
			}
		}

		private static DialogResult Show(IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon,
			string button1Text, string button2Text, string checkText, bool showCheck, out bool isChecked, bool topMost)
		{
			DialogResult[] results = Results(buttons);
			using (Form form = new Form())
			{
				form.Text = Application.ProductName;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MinimizeBox = form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.TopMost = topMost;
				form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
				form.Font = new Font("Tahoma", 9F);

				int left = 16;
				Icon image = IconOf(icon);
				if (image != null)
				{
					PictureBox picture = new PictureBox { Image = image.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(16, 16) };
					form.Controls.Add(picture);
					left = picture.Right + 12;
				}
				Label label = new Label { Text = text ?? string.Empty, Location = new Point(left, 20) };
				// Sized to the text broken into lines of 420 pixels at most (Mono's AutoSize keeps it one cut-off line).
				label.Size = TextRenderer.MeasureText(label.Text, form.Font, new Size(420, 0), TextFormatFlags.WordBreak) + new Size(4, 4);
				form.Controls.Add(label);
				int bottom = Math.Max(label.Bottom, 48) + 12;

				CheckBox check = null;
				if (showCheck && !string.IsNullOrEmpty(checkText))
				{
					check = new CheckBox { Text = checkText, AutoSize = true, Location = new Point(left, bottom) };
					form.Controls.Add(check);
					bottom = check.Bottom + 8;
				}

				int width = Math.Max(left + label.Width + 16, 96 * results.Length + 32);
				int x = width - 16;
				for (int i = results.Length - 1; i >= 0; i--)
				{
					string caption = i == 0 && !string.IsNullOrEmpty(button1Text) ? button1Text
						: i == 1 && !string.IsNullOrEmpty(button2Text) ? button2Text : results[i].ToString();
					Button button = new Button { Text = caption, DialogResult = results[i], AutoSize = true, MinimumSize = new Size(86, 28) };
					form.Controls.Add(button);
					x -= button.Width;
					button.Location = new Point(x, bottom + 4);
					x -= 8;
					if (i == 0)
						form.AcceptButton = button;
				}
				form.ClientSize = new Size(width, bottom + 44);

				DialogResult closed = results[results.Length - 1];
				if (closed == DialogResult.No && IgnoreDialogResultNo)
					closed = DialogResult.Cancel;
				bool answered = false;
				foreach (Control c in form.Controls)
					if (c is Button)
						c.Click += delegate { answered = true; };

				DialogResult result = form.ShowDialog(owner ?? Form.ActiveForm);
				if (!answered)
					result = closed;
				isChecked = check != null && check.Checked;
				return result;
			}
		}
	}
}
