namespace TunesGo.DeviceRes.Music
{
    /// <summary>
    /// Passes the new step and the previous step, so handlers can react to transitions.
    /// </summary>
    public delegate void DevDelDuplicateMediaStepEventHandler(DeviceRemoveDuplicateMediaStep operateStep, DeviceRemoveDuplicateMediaStep oldOperateStep);  
    /// <summary>
    /// 移除设备重复操作枚举
    /// </summary>
    public enum DeviceRemoveDuplicateMediaStep
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 点击扫描，默认运行扫描
        /// </summary>
        ReadyScan,        
        /// <summary>
        /// 扫描中
        /// </summary>
        Scanning,
        /// <summary>
        /// 扫描完成
        /// </summary>
        ScanFinished,         
        /// <summary>
        /// 重复删除
        /// </summary>
        Removing,
        /// <summary>
        /// 删除完成
        /// </summary>
        RemoveFinished,      
        /// <summary>
        /// 再次扫描
        /// </summary>
        ReScan
    }

}
