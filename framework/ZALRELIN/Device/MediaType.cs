namespace ZALRELIN.Device
{
    /// <summary>
    /// Kind of a media file or attachment. The parts spell several kinds in more than one way;
    /// those spellings are aliases of one value.
    /// </summary>
    public enum MediaType
    {
        Unknown = 0,
        Undefined = Unknown,
        Invalid = Unknown,
        None = Unknown,
        NoMedia = Unknown,
        MediaType_None = Unknown,

        Audio = 1,
        Music = Audio,
        AUDIO = Audio,
        MediaType_Audio = Audio,

        Video = 2,
        Movie = Video,
        MovieFile = Video,
        VIDEO = Video,
        MediaType_Video = Video,

        Photo = 3,
        Image = Photo,
        Picture = Photo,
        IMAGE = Photo,
        ImageFile = Photo,
        MediaType_Picture = Photo,
        picture = Photo,

        Burst = 4,

        GIF = 5,
        Animation = GIF,

        Audiobook = 6,

        PCAudio = 7,

        VCard = 8,
        Vcard = VCard,
        Contact = VCard,
        Contacts = VCard,

        Txt = 9,
        TEXT = Txt,
        sms = Txt,

        Location = 10,

        Document = 11,

        Sticker = 12,
        MediaType_Sticker = Sticker,

        Flash = 13,

        APK = 14,
        Apps = APK,

        Others = 15,
    }
}
