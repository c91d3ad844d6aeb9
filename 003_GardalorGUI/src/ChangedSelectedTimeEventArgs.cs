/*
 * Event data holding a selected local time, which handlers are able to overwrite.
 */
using System;

namespace Gardalor.GUI
{
    public class ChangedSelectedTimeEventArgs : EventArgs
    {
        public DateTime SelectedLocalTime { get; set; }

        public ChangedSelectedTimeEventArgs(DateTime selectedLocalTime)
        {
            SelectedLocalTime = selectedLocalTime;
        }
    }
}
