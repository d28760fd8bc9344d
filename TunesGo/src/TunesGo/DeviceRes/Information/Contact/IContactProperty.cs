namespace TunesGo.DeviceRes.Information.Contact
{
    //interface of contact info
    public interface IContactProperty
    {
        /// <summary>
        /// Reset clears the property. IsEmpty reports whether it holds any value.
        /// </summary>
        void Reset();
        bool IsEmpty();
    }
}
