/*
 * Type, TypeString and Value strings. Email, Url, MemoList, Messenger and NickNameList all use
 * this as their entry type.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.Reflection;

    [Obfuscation]
    internal class NormalData
    {
        public string Type { get; set; }

        public string TypeString { get; set; }

        public string Value { get; set; }
    }
}
