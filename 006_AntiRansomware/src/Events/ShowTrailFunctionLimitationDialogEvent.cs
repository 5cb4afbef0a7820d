/*
 * Empty message that ShowAbCoreDialogService answers by opening the trial-limitation window.
 */
namespace AntiRansomware.Events
{
    public class ShowTrailFunctionLimitationDialogEvent
    {
    }
}
