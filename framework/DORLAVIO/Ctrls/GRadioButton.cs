namespace DORLAVIO.Ctrls
{
	/// <summary>A radio button: checking it unchecks the other radio buttons of its container.</summary>
	public class GRadioButton : GCheckBox
	{
		protected override bool IsRadio
		{
			get { return true; }
		}

		public override bool Checked
		{
			get { return base.Checked; }
			set
			{
				base.Checked = value;
				if (value && ParentControl != null)
				{
					foreach (System.Windows.Forms.Control sibling in ParentControl.Controls)
					{
						GRadioButton radio = sibling as GRadioButton;
						if (radio != null && radio != this)
							radio.Checked = false;
					}
				}
			}
		}

		protected override void Toggle()
		{
			Checked = true;
		}
	}
}
