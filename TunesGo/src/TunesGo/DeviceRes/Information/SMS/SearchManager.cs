using System;
using System.Collections.Generic;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// The message search of a page: the search words, the hits found per thread row, and the
    /// hit the Up/Down arrows move from. The page (owner) does the moving.
    /// </summary>
    public class SearchManager
    {
        private ISearchUINavigate owner;
        private string searchText = string.Empty;
        private bool navigateUp;

        public SearchManager(ISearchUINavigate owner)
        {
            this.owner = owner;
            this.CurrentRun = owner;
            this.ListItems = new List<SearchListItem>();
            this.SearchStrings = new string[0];
        }

        /// <summary>Setting it splits it into lower-case SearchStrings at spaces.</summary>
        public string SearchText
        {
            get { return this.searchText; }
            set
            {
                this.searchText = value ?? string.Empty;
                this.SearchStrings = this.searchText.ToLower().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                this.CurrentItem = null;
            }
        }

        public string[] SearchStrings { get; private set; }

        public List<SearchListItem> ListItems { get; private set; }

        /// <summary>The container the arrows move in.</summary>
        public ISearchUINavigate CurrentRun { get; set; }

        /// <summary>The hit shown now; null before the first.</summary>
        public SearchItem CurrentItem { get; set; }

        /// <summary>navigateUp: a thread entered from below starts at its last hit.</summary>
        public void SetNavigateMode(bool enable, bool navigateUp)
        {
            this.navigateUp = enable && navigateUp;
        }

        /// <summary>The first hit of the thread (its last when navigating up), made the current one.</summary>
        public SearchItem FindSearchItem(SearchListItem listItem)
        {
            if (listItem == null || listItem.Items.Count == 0)
            {
                return null;
            }
            this.CurrentItem = this.navigateUp ? listItem.Items[listItem.Items.Count - 1] : listItem.Items[0];
            return this.CurrentItem;
        }

        public void Next(object sender, NavigateType type)
        {
            this.owner.Next(this.CurrentItem == null ? null : this.CurrentItem.CompareObj, type);
        }

        public void Preview(object sender, NavigateType type)
        {
            this.owner.Preview(this.CurrentItem == null ? null : this.CurrentItem.CompareObj, type);
        }
    }
}
