namespace TunesGo.DeviceRes.Information.Contact
{
    /// <summary>
    /// Ordered from oldest to newest Outlook version after the two sentinels, so range checks such
    /// as at least Outlook2003 depend on this order. NULL means not detected, and Unkown means
    /// detected but not identified.
    /// </summary>
    public enum OutLookVersion
    {
        /// <summary>
        /// 没有安装或未检测
        /// </summary>
        NULL,
        /// <summary>
        /// 未知
        /// </summary>
        Unkown,
        /// <summary>
        /// Outlook Express 系统自带
        /// </summary>
        OutlookExpress,
        /// <summary>
        /// Outlook 比Office2003旧
        /// </summary>
        OutlookLowVersion,          
        /// <summary>
        /// Office2003
        /// </summary>
        Outlook2003,
        /// <summary>
        /// Office2007
        /// </summary>
        Outlook2007,
        /// <summary>
        /// Outlook2010
        /// </summary>
        Outlook2010,
        /// <summary>
        /// Outlook 比 Office2013 新
        /// </summary>
        OutlookHighVersion
    }
}
