using System.ComponentModel;
using System.Globalization;

namespace TunesGo.ToolBox.RingtoneMaker
{
    /// <summary>A spin box of seconds with one decimal; DoubleIncrement is the step its buttons stand for.</summary>
    public class DoubleSpinEdit : SpinEditEx
    {
        private double doubleValue;

        public DoubleSpinEdit()
        {
            DoubleIncrement = 0.1;
        }

        [DefaultValue(0.1)]
        public double DoubleIncrement { get; set; }

        [DefaultValue(0.0)]
        public double DoubleValue
        {
            get { return doubleValue; }
            set { doubleValue = value; Invalidate(); }
        }

        protected override string ValueText
        {
            get { return doubleValue.ToString("0.0", CultureInfo.CurrentCulture); }
        }
    }
}
