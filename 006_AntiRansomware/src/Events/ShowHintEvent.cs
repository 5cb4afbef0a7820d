/*
 * Carries no data, and its type alone is the signal.
 */
namespace AntiRansomware.Events
{
    public class ShowHintEvent
    {
    }
}
