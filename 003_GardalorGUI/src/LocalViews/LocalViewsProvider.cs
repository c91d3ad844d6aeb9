using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor.Config;
using GUISDK;

namespace Gardalor.GUI.LocalViews
{
    public class LocalViewsProvider : ILocalViewsProvider
    {
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly string _viewsFilePath;
        private readonly object _locker = new object();
        private ViewsSession _viewsSession;
        private LocalViewsController _localViewsController;

        public LocalViewsProvider(ICommonConfigReader commonConfigReader, string viewsFilePath, Session session,
            IUserInteractiveService userInteractiveService, IMonitorConfigProvider monitorConfigProvider)
        {
            _commonConfigReader = commonConfigReader;
            _viewsFilePath = viewsFilePath;
            _viewsSession = TryReadViewsFromFile(userInteractiveService)
                ?? new ViewsSession(monitorConfigProvider.FindCurrentMonitorStartingViewId(), new List<Guid>(),
                    ClientSessionToViewsConverter.Convert(session), new Dictionary<Guid, List<int>>());
        }

        public bool ViewsExist => (_localViewsController?.LocalViewVms.Count ?? _viewsSession.LocalViews.Count) > 0;

        public LocalViewsController GetLocalViewsController()
        {
            lock (_locker)
            {
                return _localViewsController ?? (_localViewsController = CreateController(_viewsSession));
            }
        }

        public LocalViewsController GetCopyLocalViewsController()
        {
            lock (_locker)
            {
                return CreateController((_localViewsController != null ? ToSession(_localViewsController) : _viewsSession).ToRealCopy());
            }
        }

        public void SaveViewsOnDisk()
        {
            if (string.IsNullOrEmpty(_viewsFilePath))
                return;

            lock (_locker)
            {
                if (_localViewsController != null)
                    _viewsSession = ToSession(_localViewsController);

                using (var stream = new MemoryStream())
                {
                    BinarySerializer.Serialize(stream, _viewsSession);
                    FileUtils.WriteAllBinaryData(_viewsFilePath, stream.ToArray());
                }
            }
        }

        private LocalViewsController CreateController(ViewsSession session)
        {
            var config = _commonConfigReader?.GetCommonConfig();
            var group = Support.AuthBase.CurrentUser?.Group;
            var serverViews = (config?.SecMaps ?? new List<SecMap>()).Where(map => group != null && config.UserGroupHasSecMap(group.Id, map))
                .Select(map => new LocalView(map.Id, map.Name, map.GridType,
                    map.Channels.Select((channel, place) => new ViewCellConfig(place, new GridCellConfig { ChannelGuid = channel })).ToList(), ViewType.Server));
            var viewVms = session.LocalViews.Where(view => view.ViewType == ViewType.Client).Concat(serverViews)
                .Select(view => new LocalViewVm(view.Id, view.Name, view.GridType,
                    view.Cells.Select(cell => new ViewCellConfig(cell.CellPositionInGrid, cell.CellConfig)).ToList(), view.ViewType)
                {
                    AlarmPlaces = session.AlarmPlacesForViews.TryGetValue(view.Id, out var places) ? new List<int>(places) : new List<int>()
                }).ToList();
            if (viewVms.Count == 0)
                viewVms.Add(new LocalViewVm(Guid.NewGuid(), Localization.Strings.GUI.ClientViews.MyLocalView + " 1", GridTypes.G_1X1, ViewType.Client));
            var switchers = config?.SecMapsSwitchers ?? new List<SecMapsSwitcher>();

            return new LocalViewsController(viewVms.Concat<BaseViewVm>(switchers.Select(switcher => new AutoSwitchableViewVm(switcher, viewVms))),
                session.PinnedViewIds, session.CurrentViewId);
        }

        private ViewsSession ToSession(LocalViewsController controller)
        {
            var localViewVms = controller.LocalViewVms;
            var localViews = localViewVms.Select(view => new LocalView(view.Id, view.Name, view.GridType, new List<ViewCellConfig>(view.ViewCellConfigs), view.ViewType)).ToList();
            var pinnedViewIds = controller.ViewVms.Where(view => view.IsPinned).Select(view => view.Id).ToList();
            var alarmPlaces = localViewVms.Where(view => view.AlarmPlaces.Count > 0).ToDictionary(view => view.Id, view => new List<int>(view.AlarmPlaces));
            var currentViewId = controller.CurrentLocalViewVm?.Id ?? _viewsSession.CurrentViewId;

            return new ViewsSession(currentViewId, pinnedViewIds, localViews, alarmPlaces);
        }

        private ViewsSession TryReadViewsFromFile(IUserInteractiveService userInteractiveService)
        {
            if (string.IsNullOrEmpty(_viewsFilePath) || !File.Exists(_viewsFilePath))
                return null;

            try
            {
                using (var stream = new MemoryStream(FileUtils.ReadAllBinaryData(_viewsFilePath)))
                {
                    return BinarySerializer.Deserialize<ViewsSession>(stream);
                }
            }
            catch (Exception ex)
            {
                Logger.GetLogger().LogExceptionAsError(ex, "Failed to load the views file.");
                userInteractiveService.ShowInfo(Localization.Strings.GUI.MainWindow.LoadingSessionError);
                return null;
            }
        }
    }
}
