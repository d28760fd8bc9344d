namespace ZALRELIN.Device
{
    public enum DeviceShutdownKind
    {
        Restart = 0,
        Reboot = Restart,
        RestartForRestore,
        ShutdownRecovery,
    }
}
