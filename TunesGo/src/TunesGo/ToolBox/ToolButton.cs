/*
 * A toolbox tile that shows an icon, a bold title and a description, and switches its background
 * skin by mouse state: plain, hover ("(1)") and pressed ("(2)"). Clicks on the child controls are
 * raised as the tile's own Click.
 */
namespace TunesGo.ToolBox {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using DORLAVIO.Ctrls;

	[ToolboxItem(true)]
	public class ToolButton : BasePage {
		bool needDeviceConnect;

		public ToolButton() {
			InitializeComponent();
			// This loop runs after InitializeComponent because that is where GControls is filled.
			foreach (GControl c in this.GControls) {
				c.Click += ToolButton_Click;
			}
		}

		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
			this.BackgroundSkin = "btnToolFrame2(1)";
			mouseIn = true;
		}

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			this.BackgroundSkin = "btnToolFrame2";
			mouseIn = false;
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			this.BackgroundSkin = "btnToolFrame2(2)";
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			// On release, mouseIn picks the frame: hover if the pointer is still inside, otherwise
			// plain.
			if (mouseIn) {
				this.BackgroundSkin = "btnToolFrame2(1)";
			} else {
				this.BackgroundSkin = "btnToolFrame2";
			}
		}

		/// <summary>
		/// The value is only stored here; nothing in this class reads it.
		/// </summary>
		[DefaultValue(false)]
		public bool NeedDeviceConnect {
			get { return needDeviceConnect; }
			set { needDeviceConnect = value; }
		}

		public string IconSkinName {
			get { return this.imgIcon.SkinName; }
			set { this.imgIcon.SkinName = value; }
		}

		public string Title {
			get { return this.lblTitle.Text; }
			set { this.lblTitle.Text = value; }
		}

		public string Description {
			get { return this.lblDescription.Text; }
			set { this.lblDescription.Text = value; }
		}

		void ToolButton_Click(object sender, EventArgs e) {
			this.OnClick(e);
		}

		/// <summary>
		/// This handler is wired to the icon and both labels, so pressing on them also shows the
		/// pressed frame.
		/// </summary>
		private void imgIcon_MouseDown(object sender, MouseEventArgs e) {
			this.BackgroundSkin = "btnToolFrame2(2)";
		}

		bool mouseIn;

		private IContainer components;
		private GImage imgIcon;
		private GLabel lblTitle;
		private GLabel lblDescription;

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.lblTitle = new GLabel();
			this.imgIcon = new GImage();
			this.lblDescription = new GLabel();
			((ISupportInitialize)this.imgIcon).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblTitle.AutoEllipsis = true;
			this.lblTitle.Font = new Font("Tahoma", 10.5f, FontStyle.Bold);
			this.lblTitle.ForeColor = Color.FromArgb(59, 59, 59);
			this.lblTitle.Location = new Point(82, 18);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(200, 17);
			this.lblTitle.Text = "Title";
			this.lblTitle.TextAlign = ContentAlignment.BottomLeft;
			this.lblTitle.MouseDown += new MouseEventHandler(this.imgIcon_MouseDown);
			// 
			// imgIcon
			// 
			this.imgIcon.Location = new Point(16, 17);
			this.imgIcon.Name = "imgIcon";
			this.imgIcon.Size = new Size(60, 60);
			this.imgIcon.SkinName = "imgToolCopytoiTunes";
			this.imgIcon.MouseDown += new MouseEventHandler(this.imgIcon_MouseDown);
			// 
			// lblDescription
			// 
			this.lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lblDescription.AutoEllipsis = true;
			this.lblDescription.Font = new Font("Tahoma", 9.5f);
			this.lblDescription.ForeColor = Color.FromArgb(59, 59, 59);
			this.lblDescription.Location = new Point(82, 42);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new Size(200, 37);
			this.lblDescription.TabIndex = 1;
			this.lblDescription.Text = "Description";
			this.lblDescription.MouseDown += new MouseEventHandler(this.imgIcon_MouseDown);
			// 
			// ToolButton
			// 
			this.AutoScaleDimensions = new SizeF(96f, 96f);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackgroundSkin = "btnToolFrame2";
			this.GControls.Add(this.imgIcon);
			this.GControls.Add(this.lblTitle);
			this.GControls.Add(this.lblDescription);
			this.Name = "ToolButton";
			this.Size = new Size(300, 100);
			((ISupportInitialize)this.imgIcon).EndInit();
			this.ResumeLayout(false);
		}
	}
}
