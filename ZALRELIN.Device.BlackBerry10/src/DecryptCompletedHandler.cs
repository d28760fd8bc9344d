/*
 * Declares the callback type that reports a finished decrypt operation.
 */
namespace ZALRELIN.Device.BlackBerry
{
    public delegate void DecryptCompletedHandler(object sender, DecryptCompletedEventArgs e);
}
