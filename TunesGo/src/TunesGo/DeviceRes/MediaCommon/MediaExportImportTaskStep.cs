/*
 * Steps a media export or import task reports, numbered 0 to 19 in declaration order: connecting
 * and loading source and destination media, each with a failure step, then exporting, importing or
 * converting with their completion and failure states.
 */
using System.Reflection;

namespace TunesGo.DeviceRes.MediaCommon
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum MediaExportImportTaskStep
    {
        None,

        DeviceDisconnected,

        LoadDeviceMedia,

        LoadDeviceMediaFail,

        BeginConnectDesDevice,

        BeginConnectDesDeviceFail,

        LoadDesDeviceMedia,

        LoadDesDeviceMediaFail,

        DesDeviceNoSpace,

        Exporting,

        ExportToDeviceCompleted,

        ExportToPcFail,

        ExportToiTunesFail,

        Importing,

        ImportToDeviceCompleted,

        Converting,

        ImportFail,

        NoRegister,

        NoMedias,
        /// <summary>
        /// Declared last, so it is 19 and sits after NoMedias rather than beside the other
        /// completion steps.
        /// </summary>
        ExportToPcCompleted
    }
}
