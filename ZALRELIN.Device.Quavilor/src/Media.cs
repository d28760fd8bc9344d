/*
 * Abstract file-backed media item that adds a category to the base record; Assign copies the base
 * fields first and takes the category only when the source is an IMedia.
 */
namespace ZALRELIN.Device.Quavilor
{
    internal abstract class Media<T> : FileMedia<T> where T : MediaRecord, new()
    {
        public Media() { }

        public Media(string fullName) : base(fullName) { }

        #region IMobileAssignable Members

        public override void Assign(object source)
        {
            base.Assign(source);
            // A source that is not an IMedia leaves the current category unchanged.
            var media = source as IMedia;
            if (media != null)
            {
                Record.Category = media.Category;
            }
        }

        #endregion

        #region Public Properties

        public MediaCategoryType Category { get { return Record.Category; } }

        #endregion
    }
}
