using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>A G control that holds other G controls and scrolls them.</summary>
	public class GScrollableControl : GControl, IGControlContainer
	{
		private readonly GControls gControls;
		private GScrollBars scrollBars = GScrollBars.Both;

		public GScrollableControl()
		{
			gControls = new GControls(this);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual GControls GControls
		{
			get { return gControls; }
		}

		/// <summary>
		/// Mono gives a scroll bar the Maximum "content size - 1", -1 for empty content, and then
		/// fails every layout on it; so the content of a scrolling control is at least 1 x 1.
		/// </summary>
		public new bool AutoScroll
		{
			get { return base.AutoScroll; }
			set
			{
				base.AutoScroll = value;
				if (value)
					AutoScrollMinSize = base.AutoScrollMinSize;
			}
		}

		public new Size AutoScrollMinSize
		{
			get { return base.AutoScrollMinSize; }
			set { base.AutoScrollMinSize = new Size(Math.Max(1, value.Width), Math.Max(1, value.Height)); }
		}

		public SizeF AutoScaleDimensions { get; set; } = new SizeF(96F, 96F);

		public AutoScaleMode AutoScaleMode { get; set; } = AutoScaleMode.Inherit;

		[DefaultValue(GScrollBars.Both)]
		public GScrollBars ScrollBars
		{
			get { return scrollBars; }
			set
			{
				scrollBars = value;
				if (value == GScrollBars.None)
					AutoScroll = false;
			}
		}

		public Size ScrollBarSize { get; set; } = new Size(8, 8);

		/// <summary>The whole client area, scrolled or not.</summary>
		[Browsable(false)]
		public Rectangle FullClientRectangle
		{
			get { return ClientRectangle; }
		}

		public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
		{
			get { return GDockLayout.Instance; }
		}

		/// <summary>Called when GControls gains, loses or reorders controls.</summary>
		protected internal virtual void OnGControlsChanged()
		{
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			gControls.Detach(e.Control);
			base.OnControlRemoved(e);
		}
	}
}
