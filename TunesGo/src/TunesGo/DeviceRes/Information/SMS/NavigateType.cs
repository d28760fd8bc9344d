namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// Strategy for moving between nested search result containers.
    /// </summary>
    public enum NavigateType
    {
        /// <summary>
        /// 并行模式，同时在当前容器内滚动，只在搜索到时添加容器
        /// </summary>
        ParallelLoad,
        /// <summary>
        /// 隧道模式，当没有找到的时候往深处推进，找到节点的时候往第一级回退
        /// </summary>
        TunnelIn,
        /// <summary>
        /// 冒泡模式，没有搜索到的时候往上一级导航，找到节点后直接进入末端显示导航
        /// </summary>
        BubbleUp
    }
}
