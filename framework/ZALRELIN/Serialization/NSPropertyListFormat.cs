namespace ZALRELIN.Serialization
{
    /// <summary>How a property list is written: Apple's XML 1.0 or binary format.</summary>
    public enum NSPropertyListFormat
    {
        XmlFormat_v1_0 = 100,
        Binary = 200,
    }
}
