/*
 * Immutable message carrying one view name, fixed by the constructor.
 */
namespace AntiRansomware.Events
{
    public class ShowSafeModeViewMessage
    {
        public string ViewName { get; }

        public ShowSafeModeViewMessage(string view)
        {
            ViewName = view;
        }
    }
}
