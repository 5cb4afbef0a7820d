/*
 * Event message holding one executable's full name, set once at construction.
 */
namespace AntiRansomware.Events
{
    public class AddToWhitelistEvent
    {
        public AddToWhitelistEvent(string executableFullName)
        {
            ExecutableFullName = executableFullName;
        }

        public string ExecutableFullName { get; }
    }
}
