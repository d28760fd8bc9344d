using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace TunesGo.ToolBox.RingtoneMaker
{
    /// <summary>
    /// A number box with an up and a down button on its right; a click on a button raises
    /// UpBtnClick or DownBtnClick, and the owner sets the value it shows.
    /// </summary>
    public class SpinEditEx : GControl
    {
        private int realValue;

        public SpinEditEx()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            ButtonWidth = 20;
            TextAlign = HorizontalAlignment.Center;
        }

        public event EventHandler UpBtnClick;

        public event EventHandler DownBtnClick;

        public int ButtonWidth { get; set; }

        /// <summary>Whether the owner draws the buttons from its skin; the plain buttons are drawn otherwise.</summary>
        public bool CustomSwitch { get; set; }

        public HorizontalAlignment TextAlign { get; set; }

        [DefaultValue(0)]
        public int RealValue
        {
            get { return realValue; }
            set { realValue = value; Invalidate(); }
        }

        protected virtual string ValueText
        {
            get { return realValue.ToString(); }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!Enabled || e.Button != MouseButtons.Left || e.X < Width - ButtonWidth)
                return;
            EventHandler handler = e.Y < Height / 2 ? UpBtnClick : DownBtnClick;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle text = new Rectangle(Padding.Left, 0, Width - ButtonWidth - Padding.Horizontal, Height);
            TextFormatFlags align = TextAlign == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextAlign == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left;
            TextRenderer.DrawText(e.Graphics, ValueText, Font, text, Enabled ? ForeColor : SystemColors.GrayText, align | TextFormatFlags.VerticalCenter);
            if (!CustomSwitch)
            {
                int x = Width - ButtonWidth / 2;
                using (Brush arrow = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                {
                    e.Graphics.FillPolygon(arrow, new[] { new Point(x - 4, Height / 2 - 3), new Point(x + 4, Height / 2 - 3), new Point(x, Height / 2 - 8) });
                    e.Graphics.FillPolygon(arrow, new[] { new Point(x - 4, Height / 2 + 3), new Point(x + 4, Height / 2 + 3), new Point(x, Height / 2 + 8) });
                }
            }
        }
    }
}
