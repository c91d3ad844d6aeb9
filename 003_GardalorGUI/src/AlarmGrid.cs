using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    /// <summary>
    /// Тревожная сетка: каждая тревога канала открывает его живое видео в свободной ячейке
    /// (или в ячейке самой старой тревоги); принятая тревога освобождает ячейку.
    /// </summary>
    public class AlarmGrid : SurveillanceGrid, IAlarmGrid
    {
        private static readonly Guid AlarmViewId = new Guid("5a1b0c6e-93d4-4f5e-8a0f-1c2d3e4f5a6b");

        private readonly AlarmGridParameters _parameters;

        private readonly Dictionary<int, AlarmInfo> _alarmsByPlace = new Dictionary<int, AlarmInfo>();

        public AlarmGrid(
            IGridConfigsProvider gridConfigsProvider,
            IArchiveExportService archiveExportService,
            IArchiveEpisodesGuiService archiveEpisodesGuiService,
            AlarmGridParameters parameters)
            : base(gridConfigsProvider, archiveExportService, archiveEpisodesGuiService)
        {
            _parameters = parameters;
            GridType = parameters.AlarmMonitorGridType;
        }

        public IRtChannelsProvider RtChannelsProvider { get; set; }

        public Func<IChannelDescription, RealTimeCameraChannel, RtViewerInitParams> RtViewerInitParamsCreator { get; set; }

        public void ProcessAlarmInfo(AlarmInfo alarmInfo, out bool isNewAlarm, bool forceSetAlarm = false)
        {
            KeyValuePair<int, AlarmInfo> shown = _alarmsByPlace.FirstOrDefault(a => a.Value.ChannelId == alarmInfo.ChannelId);
            if (shown.Value != null)
            {
                isNewAlarm = false;
                bool withinLimit = _parameters.LimitAlertPeriodSecs.HasValue &&
                    (alarmInfo.AlarmCreationTime - shown.Value.AlarmCreationTime).TotalSeconds < _parameters.LimitAlertPeriodSecs.Value;
                if (!withinLimit || forceSetAlarm)
                {
                    _alarmsByPlace[shown.Key] = alarmInfo;
                }
                return;
            }

            int capacity = GridType.TypeCapacity();
            int placeIndex = Enumerable.Range(0, capacity).FirstOrDefault(i => !_alarmsByPlace.ContainsKey(i) && TryGetVideoViewerConfig(i) == null);
            if (_alarmsByPlace.Count >= capacity)
            {
                placeIndex = _alarmsByPlace.OrderBy(a => a.Value.AlarmCreationTime).First().Key;
            }

            var cellConfig = new GridCellConfig { Mode = GridCellMode.Realtime, ChannelGuid = alarmInfo.ChannelId };
            PutViewer(placeIndex, cellConfig);
            _alarmsByPlace[placeIndex] = alarmInfo;
            ViewersGrid.FindVideoViewer(placeIndex)?.ShowAlarmState(true, false);
            isNewAlarm = true;
        }

        public void AcceptAlarmInfoForGuardian(AlarmInfo alarmInfo)
        {
            foreach (int placeIndex in _alarmsByPlace.Where(a => a.Value.ChannelId == alarmInfo.ChannelId).Select(a => a.Key).ToList())
            {
                _alarmsByPlace.Remove(placeIndex);
                PutViewer(placeIndex, null);
            }
        }

        public ViewInfo GetViewInfo()
        {
            return new ViewInfo
            {
                ViewInfoId = AlarmViewId,
                GridType = GridType,
                GridCells = _alarmsByPlace.OrderBy(a => a.Key)
                    .Select(a => new GridCellParameters { CellIndex = a.Key, ChannelId = a.Value.ChannelId, IsArchive = false })
                    .ToList()
            };
        }

        /// <summary>
        /// Тревожная сетка показывает не вид, а ячейки тревог.
        /// </summary>
        public override List<GridViewerInfo> GetViewersInfo()
        {
            return GetShownViewersInfo();
        }

        protected override VideoViewer CreateViewer(GridCellConfig gridCellConfig, IChannelDescription channelDescription)
        {
            var viewer = new RtViewer();
            if (!GridConfigsProvider.IsRealtimeForbidden(channelDescription.Id))
            {
                RealTimeCameraChannel channel = RtChannelsProvider?.GetRealTimeCameraChannel(channelDescription.Id);
                viewer.Initialize(RtViewerInitParamsCreator(channelDescription, channel));
                viewer.StartChannel(channel);
            }
            viewer.ApplyState(new VideoViewerState { Config = gridCellConfig });
            viewer.ToolTip = channelDescription.Name;
            viewer.ApplySettings(CreateViewerSettings(viewer, gridCellConfig, channelDescription));
            return viewer;
        }
    }
}
