namespace ZALRELIN.Serialization
{
    /// <summary>
    /// A property-list file whose root is a dictionary.
    /// </summary>
    public class NSPropertyList
    {
        public NSDictionary ContentDict { get; private set; }

        public static NSPropertyList FromFile(string path)
        {
            return new NSPropertyList { ContentDict = NSDictionary.FromFile(path) };
        }
    }
}
