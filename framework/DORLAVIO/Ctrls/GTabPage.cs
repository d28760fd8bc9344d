namespace DORLAVIO.Ctrls
{
	/// <summary>A page of a GTabControl; its Text is the tab caption.</summary>
	public class GTabPage : GScrollableControl
	{
		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged(e);
			ParentControl?.Invalidate();
		}
	}
}
