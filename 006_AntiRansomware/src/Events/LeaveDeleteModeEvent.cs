/*
 * Event message carrying a single SaveChanges flag given at construction.
 */
namespace AntiRansomware.Events
{
    public class LeaveDeleteModeEvent
    {
        public LeaveDeleteModeEvent(bool saveChanges)
        {
            SaveChanges = saveChanges;
        }

        public bool SaveChanges { get; set; }
    }
}
