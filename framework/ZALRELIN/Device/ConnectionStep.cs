namespace ZALRELIN.Device
{
    /// <summary>
    /// Steps a connection reports while it connects.
    /// </summary>
    public enum ConnectionStep
    {
        None = 0,
        SearchDriver,
        DownloadDriver,
        Decompress,
        InstallDriverAndWaitReplug,
        StartSetup,
        WaitConfirmingTrustRunSetup,
        WaitConfirmInstallDaemon,
        InstallRenovoDevelopmentApp,
        WaitGetUsbDebuggingStatus,
        WaitConfirmingTrust,
        WaitingDeviceBeTrusted,
        WaitPasswordConfirm,
        WaitPlugInSetup,
        WaitPlugInStartIntialize,
        StartIntialize,
        Intializing,
        RestoringImage,
        PreparedRecoveryMode,
    }
}
