namespace ZALRELIN.Device.App
{
    [System.Reflection.ObfuscationAttribute()]
    abstract class Params
    {
        protected Params()
        {
        }
    }
}
