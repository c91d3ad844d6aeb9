using System;
using System.Collections.ObjectModel;
using System.Linq;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.GUI.LocalViews;
using GUISDK.Helpers;

namespace Gardalor.GUI.Videowall.Controller
{
    internal class VideowallControllerLeftPanelVm : BaseViewModel
    {
        private readonly ILocalViewsInteractor _localViewsInteractor;

        public VideowallControllerLeftPanelVm(ILocalViewsInteractor localViewsInteractor)
        {
            _localViewsInteractor = localViewsInteractor ?? throw new ArgumentNullException(nameof(localViewsInteractor));
        }

        public event Action<LocalViewVm> ViewsUpdated;

        public ObservableCollection<LocalViewVm> RemoteViews { get; } = new ObservableCollection<LocalViewVm>();

        public LocalViewVm SelectedView
        {
            get { return NotifyPropertyGet(() => SelectedView); }
            set { NotifyPropertySet(() => SelectedView, value); }
        }

        public void UpdateRemoteViews(MonitorInfo monitorInfo)
        {
            RemoteViews.Clear();
            var viewInfos = monitorInfo?.ViewInfos;
            if (viewInfos != null)
            {
                for (var i = 0; i < viewInfos.Count; i++)
                {
                    RemoteViews.Add(ViewInfoToLocalViewVmConverter.Converter(viewInfos[i], i + 1));
                }
            }

            var currentViewId = _localViewsInteractor.CurrentLocalViewVm?.Id;
            SelectedView = RemoteViews.FirstOrDefault(view => view.Id == currentViewId) ?? RemoteViews.FirstOrDefault();
            ViewsUpdated?.Invoke(SelectedView);
        }
    }
}
