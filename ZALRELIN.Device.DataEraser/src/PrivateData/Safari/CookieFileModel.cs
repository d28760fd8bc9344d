using System.Collections.Generic;

namespace ZALRELIN.Device.DataEraser.PrivateData.Safari
{
    /// <summary>The content of Safari's cookie file: its sites, in the order first met.</summary>
    internal class CookieFileModel
    {
        public CookieFileModel()
        {
            this.CookiePageList = new List<CookiePageModel>();
        }

        public List<CookiePageModel> CookiePageList { get; private set; }

        /// <summary>What follows the pages (the file's trailing property list), kept as it is.</summary>
        public byte[] Trailer { get; set; }
    }
}
