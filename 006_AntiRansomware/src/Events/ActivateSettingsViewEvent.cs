/*
 * Carries no data, so receiving an instance of this type is the whole message.
 */
namespace AntiRansomware.Events
{
    public class ActivateSettingsViewEvent
    {
    }
}
