using System.Windows.Forms;

namespace TunesGo.Controls
{
    /// <summary>
    /// None shows no bar. AccurateProgress shows a determinate bar. Waitting shows an indeterminate
    /// bar.
    /// </summary>
    public enum ProgressType : int
    {
        None,
        /// <summary>
        /// 精确进度条
        /// </summary>
        AccurateProgress,
        /// <summary>
        /// 不精确进度条
        /// </summary>
        Waitting
    }
}
