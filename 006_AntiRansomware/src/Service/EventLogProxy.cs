/*
 * Finds the process path linked to a file by scanning the local Security event log. The entries
 * are split into 5000-entry slices that run on parallel tasks. Entries with InstanceId 4656 from
 * the last 20 minutes whose message contains the file name are collected. The path is parsed from
 * the match with the highest index, and an empty string is returned when nothing matches.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Environment = System.Environment;

namespace AntiRansomware.Service
{
    public class EventLogProxy
    {
        public static string Read(string filename)
        {
            var localQueryResults = new List<EventLogEntry>();

            using var securityLog = new EventLog("Security", Environment.MachineName);
            // Sets the number of slices; for example, 12000 entries give slices starting at 0,
            // 5000 and 10000, and the last slice checks only 2000 entries because CheckList stops
            // at the array length.
            var count = securityLog.Entries.Count;

            var tasks = new List<Task>();
            var compareTime = System.DateTime.Now.AddMinutes(-20);

            const int steps = 5000;

            for (var index = 0; index < count; index += steps)
            {
                var entriesCount = securityLog.Entries.Count;
                var backupEvents = new EventLogEntry[entriesCount];
                securityLog.Entries.CopyTo(backupEvents, 0);
                var startIndex = index;

                var newTask = new Task(() =>
                {
                    var found = CheckList(backupEvents, startIndex, entriesCount, compareTime, filename, steps);
                    // The tasks run concurrently, so the shared result list is locked for each
                    // AddRange.
                    lock (localQueryResults)
                    {
                        localQueryResults.AddRange(found);
                    }
                });

                newTask.Start();
                tasks.Add(newTask);
            }

            Task.WaitAll(tasks.ToArray());

            if (localQueryResults.Any())
            {
                // Index grows in log order, so the highest index is the newest matching entry.
                return ProcessNameParser(localQueryResults.OrderByDescending(e => e.Index).First().Message);
            }

            return string.Empty;
        }

        public static string ProcessNameParser(string eventMessage)
        {
            Regex regex = new Regex(@":\s+(\w+:\\.+)");
            // Takes the second match of a colon, whitespace, then a drive-style path such as
            // "C:\dir\app.exe", and returns its captured path trimmed.
            return regex.Matches(eventMessage)[1].Groups[1].Value.Trim();
        }

        public static List<EventLogEntry> CheckList(EventLogEntry[] entries, int startIndex, int count, System.DateTime compareTime, string filename, int steps)
        {
            var result = new List<EventLogEntry>();

            for (int innerIndex = startIndex; innerIndex < System.Math.Min(startIndex + steps, count); ++innerIndex)
            {
                var eventEntry = entries[innerIndex];
                if (eventEntry.InstanceId == 4656 && eventEntry.TimeGenerated > compareTime && eventEntry.Message.Contains(filename))
                {
                    result.Add(eventEntry);
                }
            }

            return result;
        }
    }
}
