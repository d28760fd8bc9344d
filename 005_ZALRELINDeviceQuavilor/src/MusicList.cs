
namespace ZALRELIN.Device.Quavilor
{
    internal class MusicList : DataItemList<Music, IAudio>, IAudioList
    {
        private MusicManager owner;

        public MusicList(MusicManager owner)
        {
            this.owner = owner;
        }

        public MusicManager MusicManager { get { return owner; } }
    }
}
