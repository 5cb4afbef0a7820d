/*
 * Immutable message carrying a settings view name fixed at construction.
 */
namespace AntiRansomware.Events
{
    public class ShowSettingsViewMessage
    {
        public string ViewName { get; }

        public ShowSettingsViewMessage(string view)
        {
            ViewName = view;
        }
    }
}
