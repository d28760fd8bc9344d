using System;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// The videos of a backup are not written back, as with its music.
    /// </summary>
    partial class VideoManager
    {
        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotSupportedException();
        }
    }
}
