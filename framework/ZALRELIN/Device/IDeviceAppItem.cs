using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// An app on the device; the item's file is the installer package.
    /// </summary>
    public interface IDeviceAppItem : IFileMedia, IIntIdKeyDataItem
    {
        string PackageName { get; }

        string DisplayName { get; }

        byte[] IconData { get; }

        string Version { get; }

        int VersionCode { get; }

        long CacheSize { get; }

        long DataSize { get; }

        long Memory { get; }

        bool IsSystem { get; }

        AppAttributes AppAttributes { get; }

        IDictionary<string, string> Permissions { get; }

        IAsyncTask Put(IFileProvider source, AppInstallMedia appInstallMedia, AppInstallOptions options, SyncCompletedHandler completed, object userState);
    }
}
