/*
 * Empty event message, and its type is the entire signal.
 */
namespace AntiRansomware.Events
{
    public class ActivateProgramSettingsViewEvent
    {
    }
}
