/*
 * A tree node control that shows its caption in its own label beside a skinned icon and a count
 * badge, and keeps the base Text empty. The constructor stores the caption, which is applied only
 * in OnLoad. Label editing hides the label, lays the editor over it, then raises the node's own
 * callback, shows the label again and keeps or reverts the new text. Hover and selection share one
 * background skin and icon state.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DORLAVIO.Ctrls;

namespace TunesGo.DeviceRes
{
    public class ResNode : GCustomTreeNode, IResNode
    {
        public delegate void AfterLabelEditEventHandler(IResNode resNode,GCustomTreeNodeLabelEditEventArgs e);
        /// <summary>
        /// Invoked at the start of OnAfterLabelEdit, before the label is restored and before the
        /// base handler runs.
        /// </summary>
        protected AfterLabelEditEventHandler onAfterLabelEdit;
        private string text;
        /// <summary>
        /// Captured when an edit begins; it seeds the editor and replaces an empty result.
        /// </summary>
        private string oldText;
        private System.ComponentModel.IContainer components;
        
        public ResNode()
        {
            InitializeComponent();
        }

        public ResNode(string text, string iconSkinName)
            : this()
        {
            // Held in the field until OnLoad copies it into lblText.
            this.text = text;
            this.IconSkinName = iconSkinName;
            // lblCount_VisibleChanged recomputes the width of lblText whenever the badge's
            // visibility changes.
            this.lblCount.Visible = false;
        }
        public string Text
        {
            get { return this.lblText.Text; }
            set { this.lblText.Text = value; }
        }
        public string IconSkinName
        {
            get { return this.imgIcon.SkinName; }
            set { this.imgIcon.SkinName = value; }
        }
        public int Count
        {
            // Reads the number back from the badge text, so int.Parse throws if that text is not
            // an integer.
            get { return int.Parse(lblCount.Text); }
            set { lblCount.Text = value.ToString(); }
        }

        public virtual IResPage ResPage
        { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Text = text;
        }

        #region override GCustomTreeNode
        protected override void InitLabelEditor(GTextBox editor)
        {
            base.InitLabelEditor(editor);
            editor.Font = lblText.Font;
            int heightAmend = Global.Scale(2); 
            // The editor is centred vertically on the label: with label top 9, height 21 and
            // editor height 17, its top is 9 + (21 - 17) / 2 = 11. It runs from the label's left
            // edge to a scaled 8 pixels short of the client's right edge.
            editor.Bounds = new Rectangle(lblText.Left, lblText.Top + (lblText.Height - editor.Height) / 2, this.ClientRectangle.Right - lblText.Left-Global.Scale(8), editor.Height + heightAmend);
            editor.MaximumSize = new Size(editor.Bounds.Width, editor.Bounds.Height + heightAmend);
            editor.AutoSize = false;
            editor.Text = oldText;
        }
        protected override void OnBeforeLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);
            oldText = this.Text; 
            lblText.Visible = false;
        
        }
        protected override void OnAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
            if (onAfterLabelEdit != null)
            {
                this.onAfterLabelEdit(this, e);
            }
            // The label is shown again on both cancel and commit.
            this.lblText.Visible = true;

            // A null label leaves the text as it was. An empty one is reset to the old text, so
            // the base handler sees the old caption.
            if (e.Label != null)
            {
                if (!string.IsNullOrEmpty(e.Label))
                {
                    this.Text = e.Label;
                }
                else
                {
                    e.Label = oldText;
                }
            }
            base.OnAfterLabelEdit(e);
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            //不使用this.Text的显示方式
            base.Text = string.Empty;
        }
        #endregion

        #region event
        private void lblCount_VisibleChanged(object sender, EventArgs e)
        {
           
            //解决当count不显示时，要拉长lblText，否则显示效果差           
            this.lblText.Width = this.lblCount.Visible ?
                this.lblCount.Left - lblText.Left :
                this.lblCount.Left + this.lblCount.Width - lblText.Left;
        }

        #region 重写状态
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.BackgroundSkin = "pnlResNodeBk";
            this.imgIcon.StateIndex = 1;
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // A selected node keeps its highlight after the pointer leaves.
            if (!IsSelected)
                this.BackgroundSkin = string.Empty;
            this.imgIcon.StateIndex = IsSelected ? 1 : 0;
        }

        protected override void OnSelectedChanged(EventArgs e)
        {
            // Does not call the base; it sets the same skin and icon state as hovering.
            base.BackgroundSkin = IsSelected ? "pnlResNodeBk" : string.Empty;
            this.imgIcon.StateIndex = IsSelected ? 1 : 0;
        }
        #endregion
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        protected DORLAVIO.Ctrls.GImage imgIcon;
        protected DORLAVIO.Ctrls.GLabel lblText;
        protected DORLAVIO.Ctrls.GSkinLabel lblCount;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgIcon = new DORLAVIO.Ctrls.GImage();
            this.lblText = new DORLAVIO.Ctrls.GLabel();
            this.lblCount = new DORLAVIO.Ctrls.GSkinLabel();


            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();

            this.imgIcon.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.imgIcon.Location = new System.Drawing.Point(15, 8);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(23, 23);
            this.imgIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgIcon.SkinName = "imgSmallMusicIcon";
            this.imgIcon.TabIndex = 5;
      
      
            this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblText.AutoEllipsis = true;
            this.lblText.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lblText.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.lblText.Location = new System.Drawing.Point(44, 9);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(126, 21);
            this.lblText.TabIndex = 6;
            this.lblText.Text = "ALL";
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblText.WordWrap = false;

            this.lblCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(170, 4);
            this.lblCount.MaximumSize = new System.Drawing.Size(52, 30);
            this.lblCount.MinimumSize = new System.Drawing.Size(0, 30);
            this.lblCount.Name = "lblCount";
            this.lblCount.Padding = new System.Windows.Forms.Padding(2, 0, 0, 1);
            this.lblCount.Size = new System.Drawing.Size(18, 30);
            this.lblCount.TabIndex = 7;
            this.lblCount.Text = "0";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblCount.VisibleChanged += new System.EventHandler(this.lblCount_VisibleChanged);

            this.AutoScaleDimensions = new System.Drawing.SizeF(0F, 0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
            this.GControls.Add(this.lblText);
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.lblCount);
            this.Name = "ResNode";
            this.Size = new System.Drawing.Size(198, 38);

            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        void IResNode.EndEdit(bool isCancel)
        {
            // Exposes the base EndEdit through the interface.
            base.EndEdit(isCancel);
        }
    }
}
