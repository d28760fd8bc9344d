using System;

namespace TunesGo.DeviceRes.Information.Contact
{
    /// <summary>
    /// Flags enum where bit 1 is set in every member, so test with equality rather than HasFlag.
    /// Mixed, which is 15, contains every other value.
    /// </summary>
    [Flags]
    public enum CheckResult
    {
        /// <summary>
        /// 所有联系人至少有一个字段是空
        /// </summary>
        Empty = 1,     // 0b0001
        /// <summary>
        /// 所有联系人至少有一个字段是空，哪些包含
        /// </summary>
        LeftInclusionEmpty = Empty + 2,         //0b0011  
        /// <summary>
        ///  所有联系人至少有一个字段是空，哪个被包含
        /// </summary>
        RightInclusionEmpty = Empty + 4,       //0b0101  不看左侧为空的情况 
        /// <summary>
        /// 安装联系人非空的比较，比较的结构，联系人越来越大
        /// </summary>
        None = 7,               //0b0111 比较都该列
        /// <summary>
        /// 比较的结果是都不同
        /// </summary>
        Identical = 9,    //0b1001
        /// <summary>
        /// 非空中比较的结果是左侧包含右侧
        /// </summary>
        LeftInclusion = 11,    //0b1011
        /// <summary>
        /// 非空中比较的结果是右侧包含左侧
        /// </summary>
        RightInclusion = 13,    //0b1101
        /// <summary>
        /// 安装联系人 比较的结果是混合
        /// </summary>
        Mixed = 15              //0b1111
    }
}
