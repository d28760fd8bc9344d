namespace ZALRELIN.Device
{
    public enum AccountKind
    {
        Local,
        system = Local,
        Phone,
        Sim
    }
}
