/*
 * Empty event message that handlers act on by its type alone.
 */
namespace AntiRansomware.Events
{
    public class WhitelistNotificationShownEvent
    {
    }
}
