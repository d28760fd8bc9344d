using System;

namespace ZALRELIN.Device.SEAndroid
{
    /// <summary>The step a wipe left and the one it went on to.</summary>
    public class WipeStepChangedEventArgs : EventArgs
    {
        public WipeStepChangedEventArgs(WipeStep oldStep, WipeStep newStep)
        {
            this.OldStep = oldStep;
            this.NewStep = newStep;
        }

        public WipeStep OldStep { get; private set; }

        public WipeStep NewStep { get; private set; }
    }
}
