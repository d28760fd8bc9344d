namespace ZALRELIN.Device.App
{
    [System.Reflection.ObfuscationAttribute()]
    class Metrics : Params
    {
        public int _Count;
        public long _PhysicalSize;
        public long _PurgeableSize;
    }
}
