/*
 * Declares no members, so it carries neither data nor behavior.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    internal class Message
    {
    }
}
