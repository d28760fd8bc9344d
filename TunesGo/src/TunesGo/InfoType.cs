/*
 * Information kind a page or node handles: Contact is 0 and SMS is 1.
 */
namespace TunesGo
{
    public enum InfoType
    {
        Contact,     
        SMS        
    }
}
