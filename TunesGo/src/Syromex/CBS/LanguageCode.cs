namespace Syromex.CBS
{
    /// <summary>The language the customization runs in; the callers' spellings of one language are aliases.</summary>
    public enum LanguageCode
    {
        en,
        ja,
        LNG_CODE_JP = ja,
        zh_cn,
        Arabic,
        RUS
    }
}
