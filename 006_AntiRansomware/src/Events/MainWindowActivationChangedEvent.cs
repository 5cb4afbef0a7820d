/*
 * Event message carrying one read-only IsActive flag given at construction.
 */
namespace AntiRansomware.Events
{
    public class MainWindowActivationChangedEvent
    {
        public MainWindowActivationChangedEvent(bool isActive)
        {
            IsActive = isActive;
        }

        public bool IsActive { get; }
    }
}
