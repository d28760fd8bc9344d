namespace ZALRELIN.Device
{
    public static class MobileResLoadWayHelper
    {
        /// <summary>Whether all the flags of part are set in loadWay.</summary>
        public static bool IsInclude(MobileResLoadWay loadWay, MobileResLoadWay part)
        {
            return (loadWay & part) == part;
        }
    }
}
