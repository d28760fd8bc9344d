using System;

namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// A visited page: its title, address, last visit and number of visits.
    /// </summary>
    [Serializable]
    public class BaseBrowserHistoryRecord : DataRecord
    {
        public int id;
        public string title;
        public string url;
        public DateTime visittime;
        public int visitcount;
        public bool loadsuccessful;
    }
}
