using System;

namespace Gardalor.GUI
{
    public class ToolPanelSizeChangedEventArgs : EventArgs
    {
        public ToolPanelSizeChangedEventArgs(bool isMinimized)
        {
            IsMinimized = isMinimized;
        }

        public bool IsMinimized { get; }
    }
}
