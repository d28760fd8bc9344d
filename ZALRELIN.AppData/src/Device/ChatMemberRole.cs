namespace ZALRELIN.Device
{
    public enum ChatMemberRole
    {
        Member,
        Admin
    }
}
