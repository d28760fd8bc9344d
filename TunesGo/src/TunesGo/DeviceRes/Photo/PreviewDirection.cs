using scb = System.ComponentModel.Design.Serialization;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>
    /// Direction for stepping through the photo preview.
    /// </summary>
    public enum PreviewDirection
    {
        Prev,   //PageUp item preview
        Next    //PageDown item preview
    }
}
