namespace ZALRELIN.Device.Android
{
    /// <summary>
    /// An Android SMS manager that writes messages only while the program is the phone's default
    /// SMS app (Android 4.4 and later); setting IsDefaultSmsApp asks the phone to switch.
    /// </summary>
    public interface IDefaultSMSAppManager
    {
        bool SupportDefaultSmsApp { get; }

        bool IsDefaultSmsApp { get; set; }

        /// <summary>The package of the phone's default SMS app.</summary>
        string DefaultSmsApp { get; set; }
    }
}
