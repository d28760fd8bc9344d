using System.Collections.Generic;

namespace ZALRELIN.Device.DataEraser.PrivateData.Safari
{
    /// <summary>The cookies of one site (domain) in Safari's cookie file; IsChecked marks it for deletion.</summary>
    internal class CookiePageModel
    {
        public CookiePageModel(string domain)
        {
            this.PageUrl = domain;
            this.PageName = domain.TrimStart('.');
            this.Cookies = new List<byte[]>();
        }

        public string PageUrl { get; set; }

        public string PageName { get; set; }

        public bool IsChecked { get; set; }

        /// <summary>Each cookie as the file keeps it.</summary>
        public List<byte[]> Cookies { get; private set; }
    }
}
