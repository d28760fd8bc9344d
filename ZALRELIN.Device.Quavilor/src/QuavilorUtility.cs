using System.Xml.Serialization;
using System.Drawing.Imaging;
using ZALRELIN.Configuration;

namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// Kies的类型
    /// </summary>
    [global::System.Reflection.Obfuscation]
    internal enum KiesType
    {
        /// <summary>
        /// Which suite layout: Kies, or Kies3.
        /// </summary>
        Kies = 0,
        Kies3 = 1
    }

    /// <summary>
    /// Kies备份类型
    /// </summary>
    [global::System.Reflection.Obfuscation]
    internal enum KiesVersion
    {
        /// <summary>
        /// 不支持Kies备份
        /// </summary>
        None = 0,
        /// <summary>
        /// Not yet decided (the connection works it out on first read)
        /// </summary>
        Undefined = None,
        /// <summary>
        /// Kies1.0(Kies2.0)
        /// </summary>
        Kies1 = 1,
        /// <summary>
        /// Kies3.0
        /// </summary>
        Kies3 = 2
    }

    /// <summary>
    /// 解密的数据类型
    /// </summary>
    [global::System.Reflection.Obfuscation]
    internal enum ParseDecryptType
    {
        /// <summary>
        /// Kind of data being decoded.
        /// </summary>
        Contact = 0,
        Message = 1,
        CallLog = 2,
        Apk = 3
    }

    /// <summary>
    /// 服务的状态
    /// </summary>
    [global::System.Reflection.Obfuscation]
    public enum ServiceState
    {
        /// <summary>
        /// Values are numbered explicitly; add new states at the end to keep existing numbers.
        /// </summary>
        None = 0,
        Ready = 1,
        Loading = 2,
        Locked = 3,
        Loaded = 4,
        Saving = 5,
        Saved = 6,
        Closing = 7,
        Closed = 8,
        Failed = 9,
        NotSupport = 10,
        AsyncLoading = 11
    }
}
