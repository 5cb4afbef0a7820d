/*
 * Immutable message carrying a view name, fixed at construction and read-only.
 */
namespace AntiRansomware.Events
{
    public class ShowViewMessage
    {
        public string ViewName { get; }

        public ShowViewMessage(string view)
        {
            ViewName = view;
        }
    }
}
