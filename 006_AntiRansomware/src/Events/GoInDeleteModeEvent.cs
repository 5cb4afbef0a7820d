/*
 * Marker event with no payload, so only its type matters.
 */
namespace AntiRansomware.Events
{
    public class GoInDeleteModeEvent
    {
    }
}
