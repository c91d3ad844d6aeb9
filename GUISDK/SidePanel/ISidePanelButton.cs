using System;

namespace GUISDK.SidePanel
{
    public interface ISidePanelButton : IDisposable
    {
        event Action SelectedByUser;

        bool IsMinimized { get; set; }

        bool IsSelected { get; set; }

        bool IsButtonVisible { get; set; }

        bool CanUnselect { get; }
    }
}
