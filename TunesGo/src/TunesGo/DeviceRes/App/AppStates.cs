namespace TunesGo.DeviceRes.App
{
    /// <summary>
    /// The Wait states come before the active states for queued app operations.
    /// </summary>
    public enum AppStates
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal,
        /// <summary>
        /// 等待安装
        /// </summary>
        WaitInstal,
        /// <summary>
        /// 正在安装
        /// </summary>
        Installing,
        /// <summary>
        /// 等待卸载
        /// </summary>
        WaitUninstall,   
        /// <summary>
        /// 正在卸载
        /// </summary>
        Unistalling ,
        /// <summary>
        /// 等待移动位置
        /// </summary>
        WaitMovePlace,
        /// <summary>
        /// 正在移动位置
        /// </summary>
        MovingPlace,
        /// <summary>
        /// 失败
        /// </summary>
        Failed,
        /// <summary>
        /// 正在更新
        /// </summary>
        Updating,
        /// <summary>
        /// 移动位置失败
        /// </summary>
        MoveFailed,

        /// <summary>
        /// Install failed because the app already exists.
        /// </summary>
        AppExsitInstallFail,
    }
}
