/*
 * Three period modes fixed at 0, 1 and 2, with NoSelect placed after them at 3.
 */
namespace TunesGo.DeviceRes.Information.Contact
{
    public enum PeriodTime
    {
        FirMode = 0,     
        SecMode = 1,     
        ThrMode = 2,   
        /// <summary>
        /// 无选项
        /// </summary>
        NoSelect = 3  
    }
}
