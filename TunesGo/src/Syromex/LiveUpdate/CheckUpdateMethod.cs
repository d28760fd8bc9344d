// The LiveUpdate client's check kinds (automatic or on request).
namespace Syromex.LiveUpdate
{
    public enum CheckUpdateMethod
    {
        cumAuto,
        cumManual,
        AutoMethod = cumAuto
    }
}
