/*
 * Event data that carries the new expanded or collapsed state.
 */
using System;

namespace Gardalor.GUI
{
    public class ExpandedStateChangedEventArgs : EventArgs
    {
        public ExpandedStateChangedEventArgs(bool isExpanded)
        {
            IsExpanded = isExpanded;
        }

        public bool IsExpanded { get; }
    }
}
