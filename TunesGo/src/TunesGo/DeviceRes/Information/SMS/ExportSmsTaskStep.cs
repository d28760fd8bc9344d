/*
 * Names the states a message export task can report, including its failure and completion states.
 */
using System.Reflection;

namespace TunesGo.DeviceRes.Information.SMS
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ExportSmsTaskStep
    {
        None,
        NoThreads,
        LoadSmsFail,
        Exporting,
        ExportCompleted,
        NoRegister,
        ScanFolder,
    }
}
