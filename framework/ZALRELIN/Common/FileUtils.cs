using System;
using System.Diagnostics;

namespace ZALRELIN.Common
{
    public static class FileUtils
    {
        /// <summary>Opens the url in the default browser; false when no browser could be started.</summary>
        public static bool OpenUrl(string url, bool openInNewWindow)
        {
            try
            {
                if (OSUtils.IsWindows)
                {
                    Process.Start(url);
                }
                else
                {
                    Process.Start("xdg-open", "\"" + url + "\"");
                }
                return true;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("OpenUrl failed: " + url, ex);
                return false;
            }
        }

        /// <summary>Opens the url in Internet Explorer on Windows, elsewhere in the default browser.</summary>
        public static bool OpenUrlWithIE(string url, bool openInNewWindow)
        {
            if (!OSUtils.IsWindows)
            {
                return OpenUrl(url, openInNewWindow);
            }
            try
            {
                Process.Start("iexplore.exe", url);
                return true;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("OpenUrlWithIE failed: " + url, ex);
                return false;
            }
        }
    }
}
