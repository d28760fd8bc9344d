namespace ZALRELIN.Device
{
    /// <summary>
    /// A local file that can be read, written and re-read from disk.
    /// </summary>
    public interface IMutableFileInfo : IFileProvider, IFileConsumer
    {
        string FullName { get; }

        string Name { get; }

        bool Exists { get; }

        void Refresh();

        void Delete();
    }
}
