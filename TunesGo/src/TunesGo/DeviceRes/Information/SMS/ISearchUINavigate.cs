namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// Moves between search hits across nested containers. A null sender means no hit is selected
    /// yet.
    /// </summary>
    public interface ISearchUINavigate
    {
        void ScrollToContainerView(object sender);

        /// <summary>
        /// Control whether Highlight the current item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="enable"></param>
        /// <returns>True Allow highlight</returns>
        bool SelectHighLight(object sender, bool enable);

        #region 搜索项导航
        /// <summary>
        /// 滚动到下一条搜索项，并更改Label的颜色
        /// </summary>
        /// <param name="sender">当前Label项，NULL表示当前位置未定位到任何搜索项</param>
        void Next(object sender, NavigateType type);

        /// <summary>
        /// 滚动到前一条搜索项，并更改Label的颜色
        /// </summary>
        /// <param name="sender">当前Label项，NULL表示当前位置未定位到任何搜索项</param>
        void Preview(object sender, NavigateType type);
        #endregion
    }
}
