/*
 * Runs the archive export screen. The constructor connects a channel tree, an archive preview
 * viewer, a view model and an ArchiveExportLogic instance, then subscribes to the logic's events.
 * Highlighting a channel in the tree goes through SetCurrentExportingChannel, which resets the
 * time zone, the view model's channel, the fish-eye state and the viewer position together. During
 * an export, frame events update per-channel percentages, the overall progress bar and a status
 * line with elapsed and remaining time. Finish events count channels and frames, may sign the
 * result, and open the file or its folder. A shared TimeConverter holds the active time zone, so
 * every local/UTC conversion depends on the last SetCurrentTimeZone call.
 */
using GUISDK;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using Gardalor.ClientServer;
using GUISDK.Helpers;
using Gardalor.Archiving.ArchiveExport;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.Frames.Sound;
using Gardalor.GUI.Controls;
using Gardalor.GUI.Security.DigitalSignature;
using Gardalor.RealTimeFrameProviding;
using GUISDK.Controls;
using static Localization.Strings.GUI;
using ArchiveExportStrings = Localization.Strings.GUI.ArchiveExport;
using CheckBox = System.Windows.Controls.CheckBox;

namespace Gardalor.GUI
{
    public partial class ArchiveExport : UserControl, IArchiveExport, ICloseableContent, IChannelsProvider, IDisposable
    {
        #region Fields
        /// <summary>
        /// View model used as DataContext; it owns export type, status text, channel counters and
        /// the signing and fish-eye sub-models that the handlers below read and write.
        /// </summary>
        private readonly ArchiveExportVm _archiveExportVm;

        /// <summary>
        /// Channel type id compared with each exporting channel's ChannelTypeGuid in
        /// InitializeGuiComponents; a match forces ZipArchive export and locks the export type
        /// choice.
        /// </summary>
        private readonly Guid _dominationDevTypeId = Guid.Parse("E1274160-7612-40D1-8D18-311722CDA70B");

        /// <summary>
        /// Per-channel fish-eye grid configs, keyed by channel id; may be null, so lookups check
        /// for null first.
        /// </summary>
        private readonly Dictionary<Guid, GridCellConfig> _cellConfigsWithFishEye;

        /// <summary>
        /// Holds the currently active local time zone; all conversions between the interval
        /// selector's local times and the viewer's UTC times go through it.
        /// </summary>
        private readonly TimeConverter _timeConverter;

        private readonly ArchiveExportAviSettings _settings;

        private bool _disposed;

        /// <summary>
        /// Viewer settings shared by the constructor, OnLoaded, fish-eye handling and channel
        /// switching; each change is pushed to ArcViewer again with ApplySettings.
        /// </summary>
        private readonly ArchiveViewerSettings _param;

        private readonly CheckableChannelTreeBuilderWithText _channelsTreeBuilder;

        private readonly IDigitalSignatureService _digitalSignatureService;

        private readonly IUserInteractiveService _userInteractiveService;

        private readonly TimeZoneSettingsProvider _timeZoneSettingsProvider;

        private readonly ArchiveExportLogic _exportLogic;

        /// <summary>
        /// Channel last highlighted in the tree; Guid.Empty until one is chosen, which makes the
        /// time zone checkbox handler do nothing and collapses the viewer on restore.
        /// </summary>
        private Guid _channelIdHighlightedInTree;
        #endregion Fields

        #region .ctor

        public ArchiveExport(IArchiveIntervalsProvider archiveIntervalsProvider, IChannelsConfigReader channelsConfigReader, IMultiServerConfigReader multiServerConfigReader, IDigitalSignatureService digitalSignatureService, IUserInteractiveService userInteractiveService, TimeZoneSettingsProvider timeZoneSettingsProvider, IArchiveFramesReceiverFabric archiveFramesReceiverFabric, ISecObjectDescription rootSecObjectDescription, GridArchiveExportParams gridArchiveExportParams, DateTime fromUtcTime, DateTime toUtcTime, ArchiveViewerInitParams archParams, Dictionary<Guid, GridCellConfig> cellConfigsWithFishEyeByChannelIds)
        {
            // Runs first so that ArcViewer and the tree control exist before any of the calls
            // below use them.
            InitializeComponent();
            
            if (channelsConfigReader == null)
            {
                throw new ArgumentNullException(nameof(channelsConfigReader));
            }

            if (multiServerConfigReader == null)
            {
                throw new ArgumentNullException(nameof(multiServerConfigReader));
            }
            // Stored without a null check, unlike the two readers above, and read at once for
            // IsSigningEnabled.
            _digitalSignatureService = digitalSignatureService;

            _userInteractiveService = userInteractiveService;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
            _channelsTreeBuilder = new CheckableChannelTreeBuilderWithText();
            _timeConverter = new TimeConverter();
            // Sets the timeline zone from the converter's default before any channel has chosen a
            // camera-specific zone.
            ArcViewer.SetTimelineTimeZone(_timeConverter.GetTimelineTimeZone());
            //Initialize settings
            try
            {
                // Any exception while creating the settings is only logged, and construction
                // carries on.
                _settings = new ArchiveExportAviSettings();
            }
            catch (Exception ex)
            {
                ex.Log("Error in constructor export archive");
            }

            VisualTimeIntervalSelectorVm = ArcViewer.VisualTimeIntervalSelectorVm;

            _cellConfigsWithFishEye = cellConfigsWithFishEyeByChannelIds;



            var archiveViewerPresentationFabric = new ArchiveViewerPresentationFabric(
                archiveFramesReceiverFabric,
                channelsConfigReader,
                multiServerConfigReader);
        
            // True when the first initially selected channel is a DVR channel; with no initial
            // selection FirstOrDefault yields Guid.Empty, which only matches if DvrChannels holds
            // it.
            var deviceArchive = gridArchiveExportParams.DvrChannels.Contains
                (gridArchiveExportParams.InitialSelectedChannels.FirstOrDefault());
            _param = new ArchiveViewerSettings(archiveViewerPresentationFabric, archiveIntervalsProvider)
            {
                DisplayMode = ChannelDisplayModes.Default,
                IsDeviceArchive = deviceArchive,
                DisplayIntervalSelectionControl = gridArchiveExportParams.CanUserChangeIntervalSettings,
            };

            _exportLogic = new ArchiveExportLogic(archParams.FrameDecodingService, _param.ArchiveProviderCreator, _settings);

            _archiveExportVm = new ArchiveExportVm(
                _channelsTreeBuilder,
                archiveIntervalsProvider,
                this,
                _digitalSignatureService.IsSigningEnabled,
                gridArchiveExportParams,
                _cellConfigsWithFishEye,
                _param,
                VisualTimeIntervalSelectorVm,
                _exportLogic);

            // These three handlers are attached before any early return, so they stay connected
            // even if initialization stops below; Dispose detaches exactly these three.
            _exportLogic.ExportFinished += OnExportFinished;
            _exportLogic.PreviewVideoFrame += OnPreviewVideoFrame;
            _exportLogic.ExportTerminated += OnExportTerminated;

            //Set default time start and end
            VisualTimeIntervalSelectorVm.IntervalStartLocalTime = _timeConverter.ConvertUtcToLocalTime(fromUtcTime);
            // The interval arrives in UTC and is shown in local time using the converter's zone as
            // it is at this point.
            VisualTimeIntervalSelectorVm.IntervalEndLocalTime = _timeConverter.ConvertUtcToLocalTime(toUtcTime);

            //Tree initializing
            _channelsTreeBuilder.BuildChannelsTree(ChannelsTreeView, rootSecObjectDescription, gridArchiveExportParams.AllowedChannels, false);
            // Clears all checks before ChannelSelected is connected; the second call then applies
            // the initial selection with the handler attached.
            _channelsTreeBuilder.SetCheckedChannelsByGuid(new List<Guid>());//Initialize with no checked
            _channelsTreeBuilder.ChannelSelected += ChangeVideoPlayerChannel;
            _channelsTreeBuilder.SetCheckedChannelsByGuid(gridArchiveExportParams.InitialSelectedChannels);

            // With no allowed channels the viewer is never initialized, and the remaining event
            // handlers, Loaded/Unloaded and the DataContext are never set.
            if (!gridArchiveExportParams.AllowedChannels.Any())
            {
                return;
            }

            try
            {
                // Initialize must precede ApplySettings and GoToChannel; a failure anywhere in
                // this block is logged, shown to the user, and ends construction early.
                ArcViewer.Initialize(archParams);
                ArcViewer.ApplySettings(_param);

                if (gridArchiveExportParams.InitialSelectedChannels.Any())
                {
                    var firstChannelGuid = gridArchiveExportParams.InitialSelectedChannels[0];
                    // Fish-eye settings are applied before GoToChannel so the first channel is
                    // shown with its correction state.
                    ApplyFishEyeVisualizatorSettings(firstChannelGuid);
                    ArcViewer.GoToChannel(firstChannelGuid, fromUtcTime);

                    // The node may not be in the visible tree, in which case selection is skipped
                    // but the channel is still recorded as highlighted.
                    var vm = _channelsTreeBuilder.TopVisibleNode.GetNodeById(firstChannelGuid);
                    if (vm != null)
                    {
                        _channelsTreeBuilder.SetSelectedNode(vm, true);
                    }

                    _channelIdHighlightedInTree = firstChannelGuid;
                }

                var exportingChannels = _archiveExportVm.GetExportingChannels();
                // Uses the view model's list of exporting channels to set export type and sound
                // availability.
                InitializeGuiComponents(exportingChannels);
            }
            catch (Exception ex)
            {
                ex.Log("Error in initialize archive export");
                _userInteractiveService.ShowInfo(AviConverter.StartConvertItem);
                return;
            }            

            _exportLogic.OnTerminateExportEvent += ExportLogicOnTerminateExportEvent;
            _exportLogic.OnRepresentFrameEvent += ExportLogicOnOnRepresentFrameEvent;
            _exportLogic.PortablePlayerCopying += OnPortablePlayerCopying;
            _exportLogic.ExportFinishedSuccessfully += OnExportFinishedSuccessfully;
            _exportLogic.OnExportErrorEvent += OnExportErrorOccured;
            _exportLogic.OnFinishedExportOneChannelEvent += ExportLogicOnFinishedExportOneChannelEvent;
            _exportLogic.OnStartedExportOneChannelEvent += ExportLogicOnStartedExportOneChannelEvent;
            _exportLogic.OnShowInfo += ExportLogicOnShowInfo;
            
            // Attached only when initialization succeeded; DataContext is set last so bindings see
            // a fully wired view model.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            DataContext = _archiveExportVm;

        }
        #endregion .ctor

        public IVisualTimeIntervalSelectorVm VisualTimeIntervalSelectorVm { get; }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            GuiTrace.TraceBegin("CloseArchiveExport");
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            GuiTrace.TraceBegin("OpenArchiveExport");
            // Rebuilt on every Loaded: two actions copy the viewer's last frame time into the
            // interval start and end, and the export action is added with its header only.
            var menuActions = new List<MenuAction>();

            MenuAction setFromTimeMenuAction = new MenuAction((int) ActionGroups.ArchLocNav,
                ActionUid.SetFromTimeArchNav)
            {
                Header = AviConverter.SetStartTimeItem
            };
            setFromTimeMenuAction.Click += SetFromTimeBtn_Click;
            menuActions.Add(setFromTimeMenuAction);

            var setToTimeMenuAction = new MenuAction((int)ActionGroups.ArchLocNav,
                ActionUid.SetToTimeArchNav)
            {
                Header = AviConverter.SetEndTimeItem
            };
            setToTimeMenuAction.Click += SetToTimeBtn_Click;
            menuActions.Add(setToTimeMenuAction);

            var exportMenuAction = new MenuAction((int)ActionGroups.ArchRecover, ActionUid.ExportTypeChange)
            {
                Header = AviConverter.StartConvertItem
            };
            menuActions.Add(exportMenuAction);

            // Replaces the viewer's menu actions and applies them at once.
            _param.MenuActions = menuActions;
            ArcViewer.ApplySettings(_param);
        }

        #region Methods
        public void Dispose()
        {
            // A repeated call returns immediately.
            if (_disposed)
            {
                return;
            }

            // Stops the indicator, disposes the tree builder, clears the viewer, detaches the
            // three early handlers and disposes the export logic; errors are logged.
            try
            {
                LoadingIndicator.Stop();
                
                _channelsTreeBuilder.Dispose();

                ArcViewer.ClearViewer();

                if (_exportLogic != null)
                {
                    _exportLogic.ExportFinished -= OnExportFinished;
                    _exportLogic.PreviewVideoFrame -= OnPreviewVideoFrame;
                    _exportLogic.ExportTerminated -= OnExportTerminated;
                    _exportLogic.Dispose();
                }
                
            }
            catch (Exception exception)
            {
                exception.Log("");
            }
            // Set after the try block, so the object counts as disposed even if a step above
            // threw.
            _disposed = true;
        }

        /// <summary>
        /// If the channel has a fish-eye config, switches the display mode to FishEyeCorrector and
        /// sends that config; otherwise an empty VideoViewerState is sent.
        /// </summary>
        private void ApplyFishEyeVisualizatorSettings(Guid channelId)
        {
            var fishEyeState = new VideoViewerState();
            if (_cellConfigsWithFishEye != null && _cellConfigsWithFishEye.ContainsKey(channelId))
            {
                _param.DisplayMode = ChannelDisplayModes.FishEyeCorrector;
                ArcViewer.ApplySettings(_param);
                fishEyeState.Config = _cellConfigsWithFishEye[channelId];
            }
                

            ArcViewer.ApplyState(fishEyeState);
        }

        /// <summary>
        /// After a terminated export the viewer is stopped, re-enabled, and the preview returns to
        /// the channel highlighted in the tree.
        /// </summary>
        private void OnExportTerminated()
        {
            ArcViewer.StopAction(true);
            ArcViewer.IsEnabled = true;
            SetCurrentExportingChannel(_channelIdHighlightedInTree);
        }

        private void OnPreviewVideoFrame(FrameRef frameRef)
        {
            ArcViewer.RepresentVideoFrame(frameRef);
        }

        /// <summary>
        /// After a normal finish the viewer stays disabled, unlike after termination.
        /// </summary>
        private void OnExportFinished()
        {
            ArcViewer.StopAction(true);
            ArcViewer.IsEnabled = false;
        }

        private void InitializeGuiComponents(List<ChannelForExport> exportingChannels)
        {
            // Any matching channel in the list forces ZipArchive and disables the export type
            // selector.
            foreach (var channel in exportingChannels)
            {
                if (channel.ChannelTypeGuid == _dominationDevTypeId)
                {
                    _archiveExportVm.SelectedExportType = ExportType.ZipArchive;
                    _archiveExportVm.IsSelectExportTypeEnabled = false;
                }
            }

            // The sound panel is disabled when no exporting channel has sound; nothing here
            // re-enables it when a later list does.
            var isSoundEnabled = false;
            foreach (var exportingChannel in exportingChannels)
            {
                if (exportingChannel.IsSoundEnabled())
                {
                    isSoundEnabled = true;
                }
            }

            if (!isSoundEnabled)
            {
                _settings.SoundStackPanel.IsEnabled = false;
            }
        }

        /// <summary>
        /// Tree selection handler: remembers the node's channel id and switches the preview to it.
        /// </summary>
        private void ChangeVideoPlayerChannel(CheckableChannelTreeViewModel channelNode)
        {
            _channelIdHighlightedInTree = channelNode.Description.Id;
            SetCurrentExportingChannel(_channelIdHighlightedInTree);
        }

        private void OnExportFinishedSuccessfully(ExportArchiveFinishEventArgs eventArgs)
        {
            GuiTrace.TraceBegin("ArchiveExportOnSuccess");
            // Frame counts add up over every successful finish event, so the status text shows a
            // running total.
            _archiveExportVm.TotalCountFrames = _archiveExportVm.TotalCountFrames + eventArgs.ExportedFramesCount;
            // With zero frames the status still shows the total, an error is shown, and nothing is
            // opened or signed.
            if (eventArgs.ExportedFramesCount <= 0)
            {
                _archiveExportVm.ExportStatusText = string.Format(AviConverter.SuccessConvertation, _archiveExportVm.TotalCountFrames);
                _userInteractiveService.ShowError(ArchiveExportStrings.NoFramesFoundError);
                return;
            }
            
            _archiveExportVm.ExportStatusText = string.Format(AviConverter.SuccessConvertation, _archiveExportVm.TotalCountFrames);
            try
            {
                var filePath = _exportLogic.OutFileName;
                // Output files are located by the base name with a wildcard before the extension:
                // for export.avi the pattern is export*.avi, which also matches export_1.avi and
                // similar split parts.
                var outFilesPath = Path.GetDirectoryName(filePath);
                if (outFilesPath == null)
                {
                    throw new NullReferenceException(nameof(outFilesPath));
                }
                var outDir = new DirectoryInfo(outFilesPath);
                var searchPattern = Path.GetFileNameWithoutExtension(filePath) + "*" + Path.GetExtension(filePath);
                var outFiles = outDir.GetFiles(searchPattern);

                if (outFiles.Any())
                {
                    // Several matching files open the containing folder; a single file is opened
                    // directly.
                    if (outFiles.Count() > 1) // If exist more than 1 files, open folder
                    {
                        if (!_archiveExportVm.NeedOpenExportedArchive)
                        {
                            return;
                        }
                        Process.Start(outDir.FullName);
                    }
                    else // Exist 1 file, open it only
                    {
                        // The single match can differ from the exact OutFileName, so its own
                        // existence is checked.
                        if (!File.Exists(filePath))
                        {
                            McMessageBox.ShowInfo(this, AviConverter.ConvertationProcessError);
                            return;
                        }

                        //Check if timestamp need was disabled or not
                        bool isTimeStampPresent = eventArgs.IsTimeStampPresent();

                        //Handle disabling time intervals on export
                        bool needTimeStampsChecking = _exportLogic.ExportType == ExportType.Domination && _archiveExportVm.SelectedExportType != ExportType.ZipArchive;

                        if (isTimeStampPresent && needTimeStampsChecking)
                        {
                            McMessageBox.ShowInfo(this, AviConverter.TimeStampsDisabledAtLeastOneVide);
                        }

                        // Signing runs through Invoking.BeginInvokeIfRequired and only when
                        // signing is turned on in the security settings; it signs
                        // ResultExportFileName from the event.
                        Invoking.BeginInvokeIfRequired(() =>
                        {
                            if (_archiveExportVm.ArchiveSecuritySettingsVm.UseSigning)
                            {
                                _digitalSignatureService.Sign(eventArgs.ResultExportFileName, false);
                            }
                        });

                        // Signing does not depend on this setting; only the opening of the file
                        // does.
                        if (!_archiveExportVm.NeedOpenExportedArchive)
                        {
                            return;
                        }
                        try
                        {
                            Process.Start(filePath);
                        }
                        catch (Exception e)
                        {
                            e.Log("Error in Success finished export");
                        }
                    }
                }
                else
                {
                    McMessageBox.ShowInfo(this, AviConverter.ConvertationProcessError);
                }
            }
            catch (Exception ex)
            {
                ex.Log("Error in Success finished export");
                McMessageBox.ShowInfo(this, AviConverter.ConvertationProcessError);
            }
        }

        private void OnExportErrorOccured(ExportArchiveErrorType errorType)
        {
            // Only CantWriteFile changes the status text; other error types are ignored here.
            if (errorType == ExportArchiveErrorType.CantWriteFile)
            {
                _archiveExportVm.ExportStatusText = AviConverter.NotEnoughSpaceStatus;
            }
        }

        private void SetExportingProgress(ExportingProgressParams exportingProgressParams)
        {
            SetExportingProgress(_channelsTreeBuilder.TopVisibleNode, exportingProgressParams);
        }

        /// <summary>
        /// Walks the tree depth-first from root. Device nodes whose id matches, or any device node
        /// when IngoreChannelId is set, get "NN%" as additional text; other nodes pass the call on
        /// to their children. A null root does nothing.
        /// </summary>
        private void SetExportingProgress(CheckableChannelTreeViewModel root, ExportingProgressParams exportingProgressParams)
        {
            if (root == null)
            {
                return;
            }

            if (root.TreeItemType == TreeItemType.Device)
            {
                if (exportingProgressParams.IngoreChannelId || exportingProgressParams.ChannelId == root.Description.Id)
                {
                    if (root is CheckableChannelWithTextTreeViewModel channel)
                    {
                        channel.AdditionalText = $"{exportingProgressParams.PercentProgress}%";
                    }
                    
                }
            }
            else
            {
                if (root.Children != null)
                {
                    for (var i = 0; i < root.Children.Count; i++)
                    {
                        var node = root.Children[i];
                        SetExportingProgress((CheckableChannelTreeViewModel)node, exportingProgressParams);
                    }
                }
            }
        }

        private void ExportLogicOnOnRepresentFrameEvent(ExportArchiveRepresentFrameEventArgs representFrameEventArgs)
        {
            // The final event only sets the finishing status and leaves the progress bar and tree
            // as they are.
            if (representFrameEventArgs.EndProcessing)
            {
                _archiveExportVm.ExportStatusText = Localization.Strings.GUI.Archive.ExportFinishing;
                return;
            }

            SetExportingProgress(new ExportingProgressParams(representFrameEventArgs.ChannelId, (int) representFrameEventArgs.PercentProgress));

            // Overall percent counts finished channels plus the fraction of the current one. With
            // 1 of 4 channels done and the current one at 50%: (1 + 0.5) / 4 * 100 = 37.5.
            var progress = (_archiveExportVm.ExportedChannelsCount + representFrameEventArgs.PercentProgress / 100.0) / _archiveExportVm.ExportingChannelsCount * 100;
            // Remaining seconds are extrapolated from elapsed time: with Time 30 s and progress
            // 37.5, 30 * 62.5 / 37.5 = 50 s. Zero progress gives 0 instead of dividing by zero.
            var remaining = Math.Abs(progress) < Double.Epsilon ? 0 : (int)((representFrameEventArgs.Time * (100 - progress)) / progress);

            _archiveExportVm.ExportStatusText = string.Format(AviConverter.ProgressText,
                ConvertSecondsToTimeString(representFrameEventArgs.Time, false),
                ConvertSecondsToTimeString(remaining, true),
                representFrameEventArgs.Fps);

            ProgressBar.Value = progress;
        }

        private void OnPortablePlayerCopying()
        {
            _archiveExportVm.ExportStatusText = ArchiveExportStrings.CopyingPortablePlayer;
        }

        /// <summary>
        /// Builds a time string from the TimeSpan's Hours, Minutes and Seconds components, with
        /// Hours only in the 0 to 23 range. 3725 s gives hours 1, minutes 2, seconds 5, joined with
        /// ". ". With onlyOneParameter the largest nonzero unit is returned alone, so the same
        /// value gives just the hour part.
        /// </summary>
        private string ConvertSecondsToTimeString(double seconds, bool onlyOneParameter)
        {
            var ts = TimeSpan.FromSeconds(seconds);

            var hours = ts.Hours;
            var min = ts.Minutes;
            var sec = ts.Seconds;

            var hour = hours > 0 ? string.Format("{0} {1}", hours, AviConverter.Hours) : string.Empty;
            if (hours > 0 && onlyOneParameter)
            {
                return hour;
            }

            var minute = min > 0 ? string.Format("{0} {1}", min, AviConverter.Minutes) : string.Empty;
            if (min > 0 && onlyOneParameter)
            {
                return minute;
            }

            var second = string.Format("{0} {1}", sec, AviConverter.Seconds);

            var list = new List<string> {hour, minute, second};

            // Empty hour or minute parts are dropped, so 65 s gives only the minute and second
            // parts; seconds are always included, even when zero.
            return string.Join(". ", list.Where(s => !string.IsNullOrWhiteSpace(s)));
        }

        private void ExportLogicOnTerminateExportEvent()
        {
            // Terminate event hands control back to the user by re-enabling export and clearing
            // the exporting flag.
            _archiveExportVm.IsExportEnabled = true;
            _archiveExportVm.IsExporting = false;
        }

        private void ExportLogicOnStartedExportOneChannelEvent(Guid channelId)
        {
            // Channel start events are passed to Invoking so the viewer and view model are changed
            // through it.
            Invoking.BeginInvokeIfRequired(() =>
            {
                SetCurrentExportingChannel(channelId);
            });
        }

        private void ExportLogicOnFinishedExportOneChannelEvent(Guid channelId)
        {
            Invoking.BeginInvokeIfRequired(() =>
            {
                try
                {
                    // Counts finished channels for the overall progress formula and marks the
                    // channel at 100%.
                    _archiveExportVm.ExportedChannelsCount++;
                    SetExportingProgress(new ExportingProgressParams(channelId, 100, Visibility));
                }
                catch (Exception e)
                {
                    e.Log(
                        "Error threw due to async implementation [5ec50997-3257-4e41-9b79-0326d4a9b86a]");
                }
            });
        }

        private void ExportLogicOnShowInfo(string info)
        {
            _userInteractiveService.ShowInfo(info);
        }

        private void SetCurrentExportingChannel(Guid channelId)
        {
            try
            {
                // The viewer is cleared before every switch, including a switch to no channel.
                ArcViewer.ClearViewer();
                if (channelId == Guid.Empty)
                {
                    ArcViewer.Visibility = Visibility.Collapsed;
                    return;
                }

                // The time zone must be set before the start time is converted below, since the
                // conversion uses the converter's current zone.
                SetCurrentTimeZone(channelId);

                _archiveExportVm.SetCurrentExportingChannel(channelId);

                ArcViewer.ApplySettings(_param);
                // When the view model reports a fish-eye channel, its config is read from
                // _cellConfigsWithFishEye by id; otherwise a default state is applied.
                ArcViewer.ApplyState(!_archiveExportVm.FishEyeVm.IsSelectedChannelWithFishEye ? new VideoViewerState() : new VideoViewerState {Config = _cellConfigsWithFishEye[channelId]});

                // The preview jumps to the interval start, converted to UTC in the channel's zone.
                var currentTime = _timeConverter.ConvertLocalToUtcTime(VisualTimeIntervalSelectorVm.IntervalStartLocalTime);
                ArcViewer.GoToChannel(channelId, currentTime);

                ArcViewer.Visibility = Visibility.Visible;
                ArcViewer.HighlightFragmentStrip();
            }
            catch (Exception ex)
            {
                ex.Log("Error while changing channel in archive export");
                // Any failure while switching is logged and the user sees an info message.
                _userInteractiveService.ShowInfo(AviConverter.StartConvertItem);
            }
        }

        public void UpdateExportingChannels(CheckableChannelTreeViewModel root, List<ChannelForExport> exportingChannels)
        {
            // Resets the tree's progress text using parameters built from 0 and Collapsed, then
            // expands the tree and reapplies viewer settings and export-type and sound rules for
            // the new channel list.
            SetExportingProgress(root, new ExportingProgressParams(0, Visibility.Collapsed));
            ChannelsTreeView.ExpandAllTree(true);
            ArcViewer.ApplySettings(_param);
            InitializeGuiComponents(exportingChannels);
        }
      
        public event Action Closed;
        public bool TryClose()
        {
            // Closing is always allowed.
            return true;
        }

        public event Action ChannelsConfigChanged;

        public List<Guid> GetAllowedChannels()
        {
            // Returns a new empty list on every call.
            return new List<Guid>();
        }

        public List<Guid> GetSelectedChannels()
        {
            // The checked channels in the tree make up the selection reported to callers.
            return _channelsTreeBuilder.GetCheckedChannelsGuids();
        }

        #endregion Methods

        /// <summary>
        /// Runs when the camera time zone checkbox changes: recomputes the zone for the highlighted
        /// channel and moves the preview to the nearest frame at the interval start in that zone.
        /// </summary>
        private void OnIsExportTimeIntervalLocalChanged(object sender, RoutedEventArgs e)
        {
            if (_channelIdHighlightedInTree == Guid.Empty)
            {
                return;
            }

            SetCurrentTimeZone(_channelIdHighlightedInTree);

            var currentTime = _timeConverter.ConvertLocalToUtcTime(VisualTimeIntervalSelectorVm.IntervalStartLocalTime);
            ArcViewer.MoveToNearestVideoFrame(currentTime);
        }

        private void SetCurrentTimeZone(Guid currentChannelId)
        {
            // With camera time zones on, the zone comes from the provider for that channel;
            // otherwise the machine's local zone is used.
            _timeConverter.InitializeLocalTimeZone(_archiveExportVm.UseCamerasTimeZones
                ? _timeZoneSettingsProvider.GetCameraTimeZoneOrLocal(currentChannelId)
                : TimeZoneInfo.Local);

            ArcViewer.SetTimelineTimeZone(_timeConverter.GetTimelineTimeZone());
        }
        private void OnStartExportClick(object sender, RoutedEventArgs e)
        {
            _archiveExportVm.StartExport(
                _timeConverter.ConvertLocalToUtcTime(VisualTimeIntervalSelectorVm.IntervalStartLocalTime),
                _timeConverter.ConvertLocalToUtcTime(VisualTimeIntervalSelectorVm.IntervalEndLocalTime));
        }

        private void SetFromTimeBtn_Click(object sender, RoutedEventArgs e)
        {
            // A value above DateTime.MinValue means the viewer has received a frame; otherwise the
            // interval start is left unchanged.
            if (ArcViewer.LastVideoComingFrameTime > DateTime.MinValue)
            {
                VisualTimeIntervalSelectorVm.IntervalStartLocalTime = _timeConverter.ConvertUtcToLocalTime(ArcViewer.LastVideoComingFrameTime);
            }
        }

        private void SetToTimeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same rule as for the start time, applied to the interval end.
            if (ArcViewer.LastVideoComingFrameTime > DateTime.MinValue)
            {
                VisualTimeIntervalSelectorVm.IntervalEndLocalTime = _timeConverter.ConvertUtcToLocalTime(ArcViewer.LastVideoComingFrameTime);
            }
        }
    }
}
