using System;

namespace ZALRELIN.Device
{
    public class ConnectionStepChangedEventArgs : EventArgs
    {
        public ConnectionStepChangedEventArgs(ConnectionStep step)
        {
            Step = step;
        }

        public ConnectionStep Step { get; private set; }
    }
}
