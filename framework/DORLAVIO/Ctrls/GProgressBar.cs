using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Engine;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// A progress bar; Marquee style runs a moving block, ShowPercent writes the percentage and a
	/// Rotation of 90 or 270 fills it upwards.
	/// </summary>
	public class GProgressBar : GControl
	{
		private int minimum;
		private int maximum = 100;
		private int value;
		private ProgressBarStyle style = ProgressBarStyle.Blocks;
		private Timer marquee;
		private int marqueePos;
		private double opacity = 1D;

		public GProgressBar()
		{
			SetStyle(ControlStyles.Selectable, false);
			BorderStyle = BorderStyle.FixedSingle;
		}

		[DefaultValue(0)]
		public int Minimum
		{
			get { return minimum; }
			set { minimum = value; if (maximum < value) maximum = value; Value = this.value; }
		}

		[DefaultValue(100)]
		public int Maximum
		{
			get { return maximum; }
			set { maximum = value; if (minimum > value) minimum = value; Value = this.value; }
		}

		[DefaultValue(0)]
		public int Value
		{
			get { return value; }
			set
			{
				int v = Math.Max(minimum, Math.Min(maximum, value));
				if (this.value != v)
				{
					this.value = v;
					Invalidate();
				}
			}
		}

		[DefaultValue(10)]
		public int Step { get; set; } = 10;

		[DefaultValue(ProgressBarStyle.Blocks)]
		public ProgressBarStyle Style
		{
			get { return style; }
			set
			{
				style = value;
				if (value == ProgressBarStyle.Marquee)
				{
					if (marquee == null)
					{
						marquee = new Timer { Interval = 50 };
						marquee.Tick += delegate { marqueePos = (marqueePos + 4) % Math.Max(1, Length + Length / 4); Invalidate(); };
					}
					marquee.Start();
				}
				else if (marquee != null)
				{
					marquee.Stop();
				}
				Invalidate();
			}
		}

		[DefaultValue(true)]
		public bool ShowPercent { get; set; } = true;

		[DefaultValue(false)]
		public bool NewStyle { get; set; }

		[DefaultValue(1D)]
		public double Opacity
		{
			get { return opacity; }
			set { opacity = Math.Max(0D, Math.Min(1D, value)); Invalidate(); }
		}

		/// <summary>Angle of the bar in degrees; 90 and 270 make it vertical.</summary>
		[DefaultValue(0D)]
		public double Rotation { get; set; }

		public void PerformStep()
		{
			Value += Step;
		}

		private bool Vertical
		{
			get { return ((int)Rotation / 90) % 2 != 0; }
		}

		private int Length
		{
			get { return Vertical ? Height : Width; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Color color = Color.FromArgb((int)(255 * opacity), ForeColor.IsEmpty || ForeColor == SystemColors.ControlText ? Color.FromArgb(0, 162, 234) : ForeColor);
			Image skin = SkinEngine.GetSkinImage(SkinName);
			int length = Length, start, fill;
			if (style == ProgressBarStyle.Marquee)
			{
				fill = length / 4;
				start = marqueePos - fill;
			}
			else
			{
				start = 0;
				fill = maximum > minimum ? (int)((long)(value - minimum) * length / (maximum - minimum)) : 0;
			}
			Rectangle bar = Vertical ? new Rectangle(0, Height - start - fill, Width, fill) : new Rectangle(start, 0, fill, Height);
			if (fill > 0)
			{
				if (skin != null)
					e.Graphics.DrawImage(skin, bar);
				else
					using (SolidBrush brush = new SolidBrush(color))
						e.Graphics.FillRectangle(brush, bar);
			}
			if (ShowPercent && style != ProgressBarStyle.Marquee)
			{
				int percent = maximum > minimum ? (int)((long)(value - minimum) * 100 / (maximum - minimum)) : 0;
				TextRenderer.DrawText(e.Graphics, percent + "%", Font, ClientRectangle, SystemColors.ControlText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
			}
			base.OnPaint(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && marquee != null)
				marquee.Dispose();
			base.Dispose(disposing);
		}
	}
}
