/*
 * Event message with a ResetComplete flag, which ShowAbCoreDialogService publishes after an OK
 * reset dialog.
 */
namespace AntiRansomware.Events
{
    public class ResetToFactorySettingsEvent
    {
        public ResetToFactorySettingsEvent(bool resetComplete)
        {
            ResetComplete = resetComplete;
        }

        public bool ResetComplete { get; set; }
    }
}
