/*
 * Holds the application's persisted settings on top of BaseSettings, which receives the settings
 * file path. The constructor sets the values a fresh settings object starts with. Load reads a
 * stored object through the base class's generic loader.
 */
using System;
using System.Collections.Generic;
using AbCommons.Models;

namespace AntiRansomware.Model
{
    public class AppSettings : BaseSettings
    {
        public AppSettings(string path) : base(path)
        {
            SecondsTillRestart = 10;
            LastIncident = DateTime.Now;
            StartAlongsideWindows = true;
            WatcherActiv = true;
            ShowWhitelistCheckNotification = true;
        }

        public DateTime LastIncident { get; set; }

        public string AleartMail { get; set; }

        public bool StartAlongsideWindows { get; set; }

        public string SuspiciousProcess { get; set; }
        public string LastChangedFile { get; set; }
        public bool SendEmailOnAttack { get; set; }
        public int SecondsTillRestart { get; set; }
        public bool ShowWhitelistCheckNotification { get; set; }
        public bool ShowHintNotification { get; set; } = true;
        public int HintNotification { get; set; }

        public DateTime? LastHintShownDateTime { get; set; }
        public bool WatcherActiv { get; set; }

        public bool ExplantionSeen { get; set; }

        /// <summary>
        /// When nothing was assigned, the getter returns a new empty list on each call without
        /// storing it, so callers never see null, but changes to that list are kept only if it is
        /// assigned back through the setter.
        /// </summary>
        public List<MonitoringDirectoryRecord> Directorys
        {
            get => _directorys ?? new List<MonitoringDirectoryRecord>();
            set => _directorys = value;
        }
        private List<MonitoringDirectoryRecord> _directorys;

        /// <summary>
        /// Same null handling as Directorys: an unset list reads as a fresh empty list that is not
        /// stored.
        /// </summary>
        public List<string> Whitelist {
            get => _whitelist ?? new List<string>();
            set => _whitelist = value;
        }
        private List<string> _whitelist;


        public static AppSettings Load(string filePath)
        {
            return Load<AppSettings>(filePath);
        }
    }
}
