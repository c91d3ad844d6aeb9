/*
 * Event data holding a new time interval, built from the two UTC times passed in and exposed
 * read-only.
 */
using System;

namespace Gardalor.GUI
{
    public class ChangedIntervalEventArgs : EventArgs
    {
        public ChangedIntervalEventArgs(DateTime fromUtcTime, DateTime toUtcTime)
        {
            NewTimeInterval = new Gardalor.Action_.TimeInterval(fromUtcTime, toUtcTime);
        }

        public Gardalor.Action_.TimeInterval NewTimeInterval { get; }
    }
}
