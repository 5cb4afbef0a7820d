/*
 * Pairs a display label with a pause length in minutes; a negative minute value means pausing
 * until restart.
 */
namespace AntiRansomware.Model
{
    public class PauseTime
    {
        public PauseTime(string displayname, int minuteValue)
        {
            Displayname = displayname;
            MinuteValue = minuteValue;
        }

        public string Displayname { get; }

        public int MinuteValue { get; }

        public bool UntilRestart => MinuteValue < 0;

    }

}
