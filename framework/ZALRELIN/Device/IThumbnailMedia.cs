using System.Drawing;

namespace ZALRELIN.Device
{
    public interface IThumbnailMedia
    {
        IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState);

        IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState);
    }
}
