/*
 * Empty marker event; MainWindowViewModel handles it by hiding the tutorial and showing the main
 * view.
 */
namespace AntiRansomware.Events
{
    public class StopTutorialEvent
    {
    }
}
