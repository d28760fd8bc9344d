/*
 * Holds what a Notes eraser learns about one note's sync state: a server id, a store name, and
 * whether the note is treated as an iCloud note.
 */
namespace ZALRELIN.Device.DataEraser.PrivateData
{
    /// <summary>
    /// 备忘录的iCloud信息
    /// </summary>
    internal class NoteItemiCloudInfo
    {
        public int ServerId;
        public string StoreName;
        public bool biCloud;

        public NoteItemiCloudInfo()
        {
            this.ServerId = 0;
            this.StoreName = string.Empty;
            // biCloud defaults to true, so a note with no sync information goes down the cloud
            // path in EraserNoteDB9.DeleteItem.
            this.biCloud = true;
        }
    }
}
