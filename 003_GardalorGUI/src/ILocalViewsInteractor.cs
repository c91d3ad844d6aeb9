/*
 * Access to local views: the current view with its change event, the last view switcher id, and
 * controllers for current, monitoring, remote and archive views; views are set by id, including
 * from an auto-switchable view.
 */
using System;
using Gardalor.GUI.LocalViews;

namespace Gardalor.GUI
{
    public interface ILocalViewsInteractor : IInitializableExternalData
    {
        event Action CurrentLocalViewChanged;

        LocalViewVm CurrentLocalViewVm { get; }

        Guid LastViewsSwitcherId { get; set; }

        LocalViewsController CurrentViewsController { get; }

        LocalViewsController MonitoringViewsController { get; }

        LocalViewsController RemoteViewsController { get; }

        LocalViewsController ArchiveViewsController { get; }

        void SetView(Guid viewId);

        void SetLocalViewFromAutoSwitchableView(Guid localViewId);
    }
}
