namespace ZALRELIN.Device.Recovery
{
    /// <summary>
    /// Codes are grouped by thousands-range: 10xx path arguments, 11xx input files, 12xx temp
    /// copies, 13xx database, 14xx WAL/shm, 15xx analysis, 16xx output, 17xx log. Success is 0.
    /// </summary>
    internal enum WALRecoveryErrorCode
    {
        Success = 0,
        InvalidDatabasePath = 1001,
        InvalidShmPath = 1002,
        InvalidWalPath = 1003,
        InvalidOutputPath = 1004,
        InvalidLogPath = 1005,
        PathConflict = 1006,
        DatabaseNotFound = 1101,
        ShmNotFound = 1102,
        WalNotFound = 1103,
        DatabaseNotRegularFile = 1104,
        ShmNotRegularFile = 1105,
        WalNotRegularFile = 1106,
        InputStatusFailed = 1107,
        TempDirectoryUnavailable = 1201,
        TempDirectoryCreateFailed = 1202,
        DatabaseCopyFailed = 1203,
        ShmCopyFailed = 1204,
        WalCopyFailed = 1205,
        TempCleanupFailed = 1206,
        DatabaseReadFailed = 1301,
        DatabaseInvalidHeader = 1302,
        DatabaseOpenFailed = 1303,
        DatabaseQueryPrepareFailed = 1304,
        DatabaseQueryStepFailed = 1305,
        SnapshotWriteFailed = 1306,
        SnapshotReadFailed = 1307,
        WalReadFailed = 1401,
        WalHeaderIncomplete = 1402,
        WalMagicUnsupported = 1403,
        WalPageSizeInvalid = 1404,
        WalChecksumInvalid = 1405,
        WalFrameInvalid = 1406,
        ShmReadFailed = 1407,
        DeletedRowAnalysisFailed = 1501,
        OutputDirectoryCreateFailed = 1601,
        OutputOpenFailed = 1602,
        OutputWriteFailed = 1603,
        OutputDatabaseCopyFailed = 1604,
        OutputDatabaseOpenFailed = 1605,
        OutputDatabasePrepareFailed = 1606,
        OutputDatabaseBindFailed = 1607,
        OutputDatabaseWriteFailed = 1608,
        OutputDatabaseVacuumFailed = 1609,
        OutputDatabaseIntegrityCheckFailed = 1610,
        LogDirectoryCreateFailed = 1701,
        LogOpenFailed = 1702,
        LogWriteFailed = 1703,
        InternalError = 9000,
        /// <summary>
        /// NativeCallFailed is the only negative code, which keeps it apart from every grouped
        /// range.
        /// </summary>
        NativeCallFailed = -1,
    }
}
