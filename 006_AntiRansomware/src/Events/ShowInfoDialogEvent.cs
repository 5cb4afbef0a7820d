/*
 * Event message whose text ShowAbCoreDialogService shows in an information box.
 */
namespace AntiRansomware.Events
{
    public class ShowInfoDialogEvent
    {
        public ShowInfoDialogEvent(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
