/*
 * Marker event with no payload, so handlers react to its type.
 */
namespace AntiRansomware.Events
{
    public class ActivateSupportSettingsViewEvent
    {
    }
}
