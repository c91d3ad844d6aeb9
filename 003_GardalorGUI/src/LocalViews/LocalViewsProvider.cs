using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.Config;
using GUISDK;

namespace Gardalor.GUI.LocalViews
{
    public class LocalViewsProvider
    {
        private readonly string _viewsFilePath;
        private readonly object _locker = new object();
        private readonly ViewsSession _viewsSession;

        public LocalViewsProvider(ICommonConfigReader commonConfigReader, string viewsFilePath, Session session,
            IUserInteractiveService userInteractiveService, IMonitorConfigProvider monitorConfigProvider)
        {
            _viewsFilePath = viewsFilePath;
            _viewsSession = TryReadViewsFromFile(userInteractiveService)
                ?? new ViewsSession(monitorConfigProvider.FindCurrentMonitorStartingViewId(), new List<Guid>(),
                    ClientSessionToViewsConverter.Convert(session), new Dictionary<Guid, List<int>>());
        }

        public bool ViewsExist => _viewsSession.LocalViews.Count > 0;

        public void SaveViewsOnDisk()
        {
            if (string.IsNullOrEmpty(_viewsFilePath))
                return;

            lock (_locker)
            {
                using (var stream = new MemoryStream())
                {
                    BinarySerializer.Serialize(stream, _viewsSession);
                    FileUtils.WriteAllBinaryData(_viewsFilePath, stream.ToArray());
                }
            }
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
