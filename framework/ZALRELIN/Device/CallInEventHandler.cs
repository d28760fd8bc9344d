using System;

namespace ZALRELIN.Device
{
    public delegate void CallInEventHandler(object sender, EventArgs e);
}
