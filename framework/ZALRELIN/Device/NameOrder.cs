namespace ZALRELIN.Device
{
    /// <summary>
    /// Order of the name parts in a composed full name.
    /// </summary>
    public enum NameOrder
    {
        /// <summary>Family name first for Chinese, Japanese and Korean, given name first otherwise.</summary>
        ByLocale,
        Default = ByLocale,
        GivenFamily,
    }
}
