/*
 * Empty message that ShowAbCoreDialogService answers with the reset confirmation dialog.
 */
namespace AntiRansomware.Events
{
    public class ShowResetDialogEvent
    {
    }
}
