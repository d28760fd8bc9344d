using System;

namespace ZALRELIN.Common
{
    /// <summary>
    /// Levels and categories of a log line; callers combine them with '|'. The other spellings
    /// callers use are aliases of the same values.
    /// </summary>
    [Flags]
    public enum LogLevel
    {
        None = 0,
        Trace = 0x1,
        Detail = Trace,
        VERBOSE = Trace,
        Debug = 0x2,
        DEBUG = Debug,
        debug = Debug,
        Bug = Debug,
        Info = 0x4,
        INFO = Info,
        Info1 = Info,
        InfoGreen = Info,
        Notification = Info,
        Warning = 0x8,
        Warn = Warning,
        WARN = Warning,
        WARNING = Warning,
        warning = Warning,
        Error = 0x10,
        ERROR = Error,
        error = Error,
        Fatal = 0x20,
        critical = Fatal,
        User = 0x40,
        Free = 0x80,
        iPhoneAppLoad = 0x100,
        TRANSFER_RESTORE_MEDIA = 0x200,
        TRANSFER_RESTORE_APPDATA = 0x400,
        All = 0x7FF,
        ALL = All,
    }
}
