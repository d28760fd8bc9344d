using System;
using System.Linq;
using System.Text;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.AppData;

namespace ZALRELIN.Tests.Part004
{
    public class BrowserTests
    {
        [Fact]
        public void ChromeLoadsHistoryAndBookmarks()
        {
            using (AppFolder folder = new AppFolder())
            {
                // Chrome keeps visit times as microseconds since 1601.
                long visit = (new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc) - new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / 10;
                folder.Db(@"app_chrome/Default/History",
                    "create table urls(id integer primary key, url text, title text, visit_count integer, hidden integer)",
                    "create table visits(id integer primary key, url integer, visit_time integer)",
                    "insert into urls values(1, 'https://example.org/news', 'News', 3, 0)",
                    "insert into urls values(2, 'https://example.org/hidden', 'Hidden', 1, 1)",
                    "insert into visits values(10, 1, " + visit + ")",
                    "insert into visits values(11, 2, " + visit + ")");
                folder.File(@"app_chrome/Default/Bookmarks", Encoding.UTF8.GetBytes(
                    "{\"roots\":{\"bookmark_bar\":{\"name\":\"Bookmarks bar\",\"type\":\"folder\",\"children\":[" +
                    "{\"name\":\"Docs\",\"type\":\"url\",\"url\":\"https://docs.example.org/\"}]}}}"));

                AppDataManager manager = new AppDataManager();
                Assert.True(manager.LoadData(LoadKind.Android, BackupAppKind.Chrome, folder.Path, null, null).WaitDone());

                IBrowserHistory history = Assert.Single(manager.ChromeHistoryManager.Histories);
                Assert.Equal("https://example.org/news", history.Url);
                Assert.Equal("News", history.Title);
                IBookmark docs = manager.ChormeBookmarksManager.Bookmarks.Single(b => b.Type == BookmarkType.Item);
                Assert.Equal("Docs", docs.Title);
            }
        }

        [Fact]
        public void GoogleAppSearchHistoryComesFromItsWebViewCache()
        {
            using (AppFolder folder = new AppFolder())
            {
                folder.File(@"cache/WebView/Default/HTTP Cache/Cache_Data/f_000001", Encoding.UTF8.GetBytes(
                    "\u0000GET https://www.google.com/search?q=weather%20in%20oslo&client=ms-android\u0000"));

                AppDataManager manager = new AppDataManager();
                Assert.True(manager.LoadData(LoadKind.Android, BackupAppKind.GoogleQuickSearchBox, folder.Path, null, null).WaitDone());

                IBrowserHistory search = Assert.Single(manager.GoogleHistoryManager.Histories);
                Assert.Equal("weather in oslo", search.Title);
                Assert.StartsWith("https://www.google.com/search?q=weather", search.Url);
            }
        }

        [Fact]
        public void GoogleAppSearchWithPlusSignsForSpacesIsKept()
        {
            using (AppFolder folder = new AppFolder())
            {
                folder.File(@"cache/WebView/Default/HTTP Cache/Cache_Data/f_000001", Encoding.UTF8.GetBytes(
                    "\u0000GET https://www.google.com/search?q=trains+to+bergen&client=ms-android\u0000"));

                AppDataManager manager = new AppDataManager();
                Assert.True(manager.LoadData(LoadKind.Android, BackupAppKind.GoogleQuickSearchBox, folder.Path, null, null).WaitDone());

                Assert.Equal("trains to bergen", Assert.Single(manager.GoogleHistoryManager.Histories).Title);
            }
        }
    }
}
