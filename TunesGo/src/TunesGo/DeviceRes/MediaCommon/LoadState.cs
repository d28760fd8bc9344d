namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>
    /// 加载的状态
    /// </summary>
    public enum LoadState
    {
        /// <summary>
        /// Occupation means the library is locked by another process. isRunning is a separate
        /// state.
        /// </summary>
        Unknown,

        NotExsist,

        LoadException,

        /// <summary>
        /// 正在被使用
        /// itunes
        /// </summary>
        Occupation,

        VersionNoSupport,

        Success,

        isRunning
    }
}
