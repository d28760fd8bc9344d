namespace ZALRELIN.Device.Base
{
    /// <summary>
    /// An attachment's content kept as text in the app's database, e.g. a contact card.
    /// </summary>
    public class BaseAttachmentData : IAttachmentData
    {
        public string Text { get; private set; }

        /// <summary>Null for no text.</summary>
        public static BaseAttachmentData From(string text)
        {
            return string.IsNullOrEmpty(text) ? null : new BaseAttachmentData { Text = text };
        }
    }
}
