/*
 * Search hooks for a UI item; both follow the Try pattern, returning a bool for a search list item
 * and an untyped object to compare against.
 */
using TunesGo.Controls;
namespace TunesGo.DeviceRes.Information.SMS
{
    // Search UIItem
    public interface ISearchUIItem
    {
        bool TrySearchAddData(SearchListItem searchListItem, object compareObj);

        bool TrySearchReplaceLabel(SearchListItem searchListItem, object compareObj);
    }
}
