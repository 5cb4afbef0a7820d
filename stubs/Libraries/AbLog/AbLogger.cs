// Stand-in for the maker's logging library (no registry serves it): an IAbLogger that appends to a
// text file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AbCommons.Models;
using AbLog.Commons.Enumerations;
using AbLog.Commons.Interfaces;

namespace AbLog
{
    public class AbLogger : IAbLogger
    {
        private readonly object _lock = new object();

        public AbLogger(string target)
        {
            Target = target;
            Directory.CreateDirectory(Path.GetDirectoryName(target));
        }

        public string Target { get; private set; }
        public Type CallingType { get; set; }
        public AbLogStatus Status { get; }
        public bool IsUnlocked => true;
        public bool IsInitialized => true;

        public void Startup(AppInformation appInformation, AbLogLevel abLogLevel = AbLogLevel.Information, object target = null,
            int bufferedLogItemsCount = 50, int maximumTargetCount = -1, int maximumTargetSize = -1, string loggerName = "Log4Net")
        {
            Target = target as string ?? Target;
        }

        public void Shutdown() { }
        public void Unlock() { }
        public void Lock() { }
        public List<string> FetchBufferedLogItems() => new List<string>();
        public void Debug(object message) => Write("DEBUG", message, null);
        public void Debug(object message, Exception exception) => Write("DEBUG", message, exception);
        public void Debug(Func<object> message, Exception exception = null) => Write("DEBUG", message(), exception);
        public void Info(object message) => Write("INFO", message, null);
        public void Info(object message, Exception exception) => Write("INFO", message, exception);
        public void Warn(object message) => Write("WARN", message, null);
        public void Warn(object message, Exception exception) => Write("WARN", message, exception);
        public void Error(object message) => Write("ERROR", message, null);
        public void Error(object message, Exception exception) => Write("ERROR", message, exception);
        public void Fatal(object message) => Write("FATAL", message, null);
        public void Fatal(object message, Exception exception) => Write("FATAL", message, exception);
        public Task Flush() => Task.CompletedTask;

        private void Write(string level, object message, Exception exception)
        {
            lock (_lock)
            {
                File.AppendAllText(Target, $"{DateTime.Now:O} {level} {message} {exception}{Environment.NewLine}");
            }
        }
    }
}
