/*
 * Declares an event delegate that takes a sender and plain EventArgs.
 */
namespace JPKdll.Functions
{
    public delegate void XmlCreationFailedEventHandler(object sender, System.EventArgs e);
}
