
/*
 * Music list keyed by object id and owned by a MusicManager, which fills it while loading; adding
 * by file name is not supported, and both Add overloads throw NotSupportedException.
 */
namespace ZALRELIN.Device.Quavilor
{
    internal class MusicList : ObjectKeyMediaList<Music, IAudio>, IAudioList
    {
        private MusicManager owner;

        public MusicList(MusicManager owner)
        {
            this.owner = owner;
        }

        public MusicManager MusicManager { get { return owner; } }

        public IAudio Add(string destFileName)
        {
            throw new System.NotSupportedException();
        }

        public IAudio Add(string destFileName, MediaCategoryType category)
        {
            throw new System.NotSupportedException();
        }
    }
}
