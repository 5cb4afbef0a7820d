/*
 * Switches Windows back to normal mode by having WindowsRuntimeModeProxy reverse all its changes
 * to defaults, writing start and end entries to the event log around that call.
 */
using AntiRansomware.Shared.WindowsRuntimeModelHelper;
using System.Diagnostics;

namespace UndoWindowsSafeMode
{
    class Program
    {
        static void Main(string[] args)
        {
            WriteEventlogMessage("UndoWindowsSafeMode:Start switch to windows-normal-mode");
            // WriteEventlogMessage is also passed in as the proxy's logging callback.
            WindowsRuntimeModeProxy.ReverseAllChangesToDefault(WriteEventlogMessage, true);
            WriteEventlogMessage("UndoWindowsSafeMode:End switch to windows-normal-mode");
        }

        private static void WriteEventlogMessage(string message)
        {
            // Each message opens its own EventLog under the "AntiRansomware" source and closes it
            // after one write.
            EventLog eventLog = new EventLog();
            eventLog.Source = "AntiRansomware";
            eventLog.WriteEntry(message, EventLogEntryType.Information);
            eventLog.Close();
        }
    }
}
