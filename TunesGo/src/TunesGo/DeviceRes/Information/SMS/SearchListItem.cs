using System.Collections.Generic;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>The search hits found in one thread row (UINavigate), in message order.</summary>
    public class SearchListItem
    {
        public SearchListItem(SearchManager manager, SMSThreadListItem uiNavigate)
        {
            this.Manager = manager;
            this.UINavigate = uiNavigate;
            this.Items = new List<SearchItem>();
        }

        public SearchManager Manager { get; private set; }

        public object UINavigate { get; private set; }

        public List<SearchItem> Items { get; private set; }
    }
}
