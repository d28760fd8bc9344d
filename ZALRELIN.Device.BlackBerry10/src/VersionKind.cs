/*
 * Lists device versions; V10_2 is an alias sharing V10_2_0's value.
 */
namespace ZALRELIN.Device.BlackBerry
{
    public enum VersionKind
    {
        V10_2_0,
        V10_2 = V10_2_0,
        V10_2_1,
        V10_3_0,
        V10_3_1
    }
}
