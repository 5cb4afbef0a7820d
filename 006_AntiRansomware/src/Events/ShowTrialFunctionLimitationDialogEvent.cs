/*
 * Empty marker event; its type alone is the signal, carrying no data.
 */
using System.Windows.Controls;

namespace AntiRansomware.Events
{
    public class ShowTrialFunctionLimitationDialogEvent
    {
    }
}
