namespace ZALRELIN.Device.Base
{
    /// <summary>A site Safari keeps cookies of: its address and the title of its page.</summary>
    public class BaseCookiesRecord : DataRecord
    {
        public string pageUrl;
        public string pageTitle;
    }
}
