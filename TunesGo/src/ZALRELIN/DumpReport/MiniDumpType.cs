using System.Windows;
namespace ZALRELIN.DumpReport
{
    // Summary:
    //     MiniDump 
    public enum MiniDumpType : int
    {
        /// <summary>
        /// None means no dump is written. The sizes shown are rough estimates.
        /// </summary>
        None,

        /// <summary>
        /// 精简模式（Sampling of process data and system context）
        /// 1-3M
        /// </summary>
        Tiny,

        /// <summary>
        ///  必要模式（Collects all of mini dump log）
        ///  2-8M
        /// </summary>
        Normal
    }
}
