using System.ComponentModel;

namespace ZALRELIN.TaskManagement
{
    /// <summary>Progress of a job; a listener may set Cancel to stop it.</summary>
    public class CancelableTaskProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public CancelableTaskProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {
        }

        public bool Cancel { get; set; }
    }
}
