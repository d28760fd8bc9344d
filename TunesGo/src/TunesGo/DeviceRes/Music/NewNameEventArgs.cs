/*
 * Event data that carries a single playable media item, which the handler can read and replace.
 */
using System;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Music
{
    public class NewNameEventArgs : EventArgs
    {
        private IPlayableMedia music;

        public NewNameEventArgs(IPlayableMedia music)
        {
            this.music = music;
        }

        public IPlayableMedia Music
        {
            get { return music; }
            set { music = value; }
        }
    }
}
