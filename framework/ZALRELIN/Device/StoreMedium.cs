namespace ZALRELIN.Device
{
    /// <summary>
    /// Where an item or a storage area lives. The callers spell the three device storages
    /// (phone memory, card, external card) several ways, kept as aliases.
    /// </summary>
    public enum StoreMedium
    {
        Unknown = 0,
        Memory = 1,
        FlashMemory = Memory,
        Phone = Memory,
        IPhone = Memory,
        Device = Memory,
        Mobile = Memory,
        Card = 2,
        SD = Card,
        SDCard = Card,
        ExternalCard = 3,
        XD = ExternalCard,
        ExternalSD = ExternalCard,
        ExternalStorage = 4,
        LocalPC = 5,
        LocalFile = 6,
        Database = 7,
        Cache = 8,
        Gallery = 9,
        Default = 10,
        Boot = 11,
        CF = 12,
        Modem = 13,
        BB = 14,
        OPhone = 15,
        WhatsappMsg = 16,
        iCloud = 17,
    }
}
