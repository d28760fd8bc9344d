namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// One mark (bookmark) of a device folder or file, as kept in the marks file.
    /// </summary>
    public class MarksInfoModel
    {
        public string MarkName { get; set; }

        /// <summary>The marked folder on the device (a file's own folder for a file mark).</summary>
        public string SourcePath { get; set; }

        public MarkType Type { get; set; }

        /// <summary>The display path in the folder tree, e.g. "Phone\DCIM".</summary>
        public string FullPath { get; set; }

        /// <summary>The marked entry's own name.</summary>
        public string RealName { get; set; }
    }
}
