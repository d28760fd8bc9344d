namespace DORLAVIO.Ctrls
{
	/// <summary>A text box for longer text, such as a path.</summary>
	public class GRichTextBox : GTextBox
	{
	}
}
