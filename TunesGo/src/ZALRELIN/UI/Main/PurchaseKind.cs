/*
 * Purchase status with fixed values: Unknown 0, OK 1, Expired 2.
 */
namespace ZALRELIN.UI.Main
{
    public enum PurchaseKind
    {
        Unknown = 0,
        OK = 1,
        Expired = 2
    }
}
