namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>One search hit: the message (CompareObj) of a thread's SearchListItem.</summary>
    public class SearchItem
    {
        public SearchItem(SearchListItem owner, object compareObj)
        {
            this.Owner = owner;
            this.CompareObj = compareObj;
        }

        public SearchListItem Owner { get; private set; }

        public object CompareObj { get; private set; }

        /// <summary>
        /// Moves the current hit off this one (e.g. before it is deleted): to the next hit of the
        /// thread, or to none when it was the last.
        /// </summary>
        public void Next(object sender, NavigateType type)
        {
            SearchManager manager = this.Owner.Manager;
            if (manager.CurrentItem != this)
            {
                return;
            }
            int index = this.Owner.Items.IndexOf(this);
            manager.CurrentItem = index + 1 < this.Owner.Items.Count ? this.Owner.Items[index + 1] : null;
        }
    }
}
