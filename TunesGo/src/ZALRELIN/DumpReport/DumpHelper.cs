using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace ZALRELIN.DumpReport
{
    /// <summary>
    /// Writes a minidump of this process with dbghelp's MiniDumpWriteDump (Windows only; elsewhere
    /// no dump is written), and hands a dump and the log to the crash reporter program.
    /// </summary>
    public static class DumpHelper
    {
        [DllImport("dbghelp.dll", SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, int processId, IntPtr hFile, DumpType dumpType,
            IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

        /// <summary>True when the dump was written.</summary>
        public static bool Write(string fileName, MiniDumpType type)
        {
            if (type == MiniDumpType.None)
                return false;
            DumpType dumpType = type == MiniDumpType.Tiny
                ? DumpType.Normal | DumpType.FilterModulePaths | DumpType.WithoutOptionalData
                : DumpType.WithDataSegs | DumpType.WithHandleData | DumpType.WithProcessThreadData | DumpType.WithThreadInfo;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                using (Process process = Process.GetCurrentProcess())
                {
                    return MiniDumpWriteDump(process.Handle, process.Id, file.SafeFileHandle.DangerousGetHandle(), dumpType, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
            }
            catch (Exception ex)
            {
                // dbghelp is not there on other systems.
                Trace.WriteLine("DumpHelper.Write: " + ex.Message);
                return false;
            }
        }

        /// <summary>Starts the crash reporter program with the dump and the log to send.</summary>
        public static void UploadDumpFile(int productId, string version, string dumper, string dumpFile, string logFile)
        {
            try
            {
                Process.Start(dumper, string.Format("-pid {0} -ver \"{1}\" -dump \"{2}\" -log \"{3}\"", productId, version, dumpFile, logFile));
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DumpHelper.UploadDumpFile: " + ex.Message);
            }
        }
    }
}
