/*
 * Keeps the pause choices in the order they were added, and finds one by its label or by the
 * shortest positive length.
 */
using System.Collections.Generic;
using System.Linq;

namespace AntiRansomware.Model
{
    public class PauseTimes
    {
        private readonly List<PauseTime> _pauseTimeList;

        public PauseTimes()
        {
            _pauseTimeList = new List<PauseTime>();
        }

        /// <summary>
        /// Returns the entry with the smallest positive minute value; for example, entries of 30, 5
        /// and -1 give 5. It throws when no entry is positive or the list is empty.
        /// </summary>
        public PauseTime FirstPauseTime
        {

            get
            {
                return _pauseTimeList.First(pauseTime => pauseTime.MinuteValue == _pauseTimeList.Where(pt => pt.MinuteValue > 0).Min(pt => pt.MinuteValue));
            }
        }

        public void Add(string displayname, int minutes)
        {
            _pauseTimeList.Add(new PauseTime(displayname, minutes));
        }

        public List<string> DisplayNames()
        {
            return _pauseTimeList.Select(pt => pt.Displayname).ToList();
        }

        /// <summary>
        /// An unknown label falls back to the first entry added; an empty list throws.
        /// </summary>
        public PauseTime GetDisplayedPauseTime(string displayname)
        {
            return _pauseTimeList.FirstOrDefault(pt => pt.Displayname == displayname) ?? _pauseTimeList.First();
        }
    }

}
