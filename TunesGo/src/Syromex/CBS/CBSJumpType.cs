namespace Syromex.CBS
{
    /// <summary>What the register form does with its activation page once a key is accepted.</summary>
    public enum CBSJumpType
    {
        CBSJumpType_URLWithBrowser,
        CBSJumpType_URLWithBrowser_DirectClose
    }
}
