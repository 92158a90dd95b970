/*
 * Gates display by time: TimeToShow is true from construction until Reset, and after a reset it
 * stays false until Timeout has passed since that moment.
 */
using System;

namespace QuaroLor
{
    internal class BannerTimer
    {
        public BannerTimer()
        {
            Timeout = TimeSpan.MaxValue;
        }

        public TimeSpan Timeout { get; set; }

        private DateTime _nextShowTime = DateTime.Now;

        public bool TimeToShow()
        {
            return DateTime.Now >= _nextShowTime;
        }

        public void Reset()
        {
            _nextShowTime = DateTime.Now + Timeout;
        }
    }
}
