/*
 * Wraps one audio file owned by a MusicList. It takes its size from the file on disk and marks
 * itself as newly added. Its MusicManager and FileManager are reached through the parent list, so
 * both need Parent set.
 */
using System.IO;

using DORLAVIO.Localization;
using ZALRELIN.Device.Base;
using ZALRELIN.Common;
using ZALRELIN.Device.Quavilor;

namespace ZALRELIN.Device.Quavilor
{
    internal class Music : PlayableMedia<PlayableMediaRecord>, IAudio
    {
        MusicList parent;
        FileInfo fileInfo;

        public Music(MusicList owner, int id, string fileName, MediaCategoryType category)
            : base(fileName, category)
        {
            this.parent = owner;
            Record.Id = id;
            this.Attributes = MediaAttributes.NewAdded;
            fileInfo = new FileInfo(fileName);
            // FileInfo.Length throws FileNotFoundException when the file does not exist, so
            // construction fails for a missing file.
            Record.Size = fileInfo.Length;
        }

        public MusicManager MusicManager { get { return parent.MusicManager; } }

        public override FileManager FileManager
        {
            get { return parent.MusicManager.Device.FileManager; }
        }

        public MusicList Parent
        {
            get
            {
                return parent;
            }
            internal set
            {
                parent = value;
            }
        }
    }
}
