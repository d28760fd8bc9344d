namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// Which search hit the detail pane shows: the one before or after the current hit, or a
    /// given message (CompareObj). HighLight marks the hit shown.
    /// </summary>
    public class SearchPageLoadParam
    {
        public SearchPageLoadParam(PageLoadType loadType, bool highLight)
        {
            this.LoadType = loadType;
            this.HighLight = highLight;
        }

        public SearchPageLoadParam(object compareObj, bool highLight)
            : this(PageLoadType.SetPage, highLight)
        {
            this.CompareObj = compareObj;
        }

        public PageLoadType LoadType { get; private set; }

        public object CompareObj { get; private set; }

        public bool HighLight { get; private set; }
    }
}
