using System.ComponentModel;

namespace ZALRELIN.UI.ID3Match
{
    /// <summary>Progress of a step the receiver can stop by cancelling the task.</summary>
    public class CancelableProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public CancelableProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
        }
    }
}
