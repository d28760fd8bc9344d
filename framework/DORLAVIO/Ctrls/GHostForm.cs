using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>A skinned form that holds G controls.</summary>
	public class GHostForm : SkinForm, IGControlContainer
	{
		private readonly GControls gControls;

		public GHostForm()
		{
			gControls = new GControls(this);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GControls GControls
		{
			get { return gControls; }
		}

		IGControlContainer IGControlContainer.Parent
		{
			get { return Parent as IGControlContainer; }
		}

		public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
		{
			get { return GDockLayout.Instance; }
		}

		/// <summary>The program's icon: that of its first open window, else this form's own.</summary>
		public Icon GetAppIcon()
		{
			return Application.OpenForms.Count > 0 && Application.OpenForms[0].Icon != null ? Application.OpenForms[0].Icon : Icon;
		}

		/// <summary>The innermost visible G control under a client point, or null.</summary>
		public GControl GetControlAtPoint(Point point)
		{
			GControl found = null;
			Control parent = this;
			while (true)
			{
				Control child = parent.GetChildAtPoint(point, GetChildAtPointSkip.Invisible);
				if (child == null)
					return found;
				point = child.PointToClient(parent.PointToScreen(point));
				found = child as GControl ?? found;
				parent = child;
			}
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			gControls.Detach(e.Control);
			base.OnControlRemoved(e);
		}
	}
}
