/*
 * Event message whose text ShowAbCoreDialogService shows in an OK-only warning box.
 */
namespace AntiRansomware.Events
{
    public class ShowWarningDialogEvent
    {
        public ShowWarningDialogEvent(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
