using System;

namespace ZALRELIN.Device
{
    public delegate void BatteryNotifyEventHandler(object sender, EventArgs e);
}
