using System;
using System.Linq;
using System.Reflection;

namespace ZALRELIN.UI.DataCollectUtil
{
    /// <summary>
    /// Names are kept for collected statistics.
    /// </summary>
    [Obfuscation]
    public enum TransferFromType
    {
        /// <summary>
        /// Gets from PC.
        /// </summary>
        PC,
        /// <summary>
        /// Gets from another device.
        /// </summary>
        Device,
        /// <summary>
        /// Gets from iTunes.
        /// </summary>
        iTunes
    }

    /// <summary>
    /// Reasons recorded for statistics. None means no failure.
    /// </summary>
    [Obfuscation]
    public enum TransferFailType
    {
        None,
        /// <summary>
        /// Not enough space.
        /// </summary>
        NotEnoughSpace,
        /// <summary>
        /// The source file size is larger than 2G.
        /// </summary>
        SizeMorethan2G,
        /// <summary>
        /// The soure file is not exsit.
        /// </summary>
        FileNoExsits,
        /// <summary>
        /// Convert format failed.
        /// </summary>
        ConvertFail,
        /// <summary>
        /// Write to iTunes failed.
        /// </summary>
        WriteToiTunes,
        /// <summary>
        /// read source file fail
        /// </summary>
        ReadFail,
        /// <summary>
        /// iOS database error
        /// </summary>
        IOSDBError,
        /// <summary>
        /// Manu cancel
        /// </summary>
        ManuCancel,
        /// <summary>
        /// Exception occurs.
        /// </summary>
        Exception,
        /// <summary>
        /// Write data to device
        /// </summary>
        WriteToDevice,
    }

    /// <summary>
    /// Outcome recorded for statistics.
    /// </summary>
    [Obfuscation]
    public enum TransferFinishedStatus
    {
        Success,

        Fail
    }
}
