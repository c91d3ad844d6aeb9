using System;
using System.Collections.Generic;
using System.Linq;
using GUISDK;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using static Localization.Strings.GUI;

namespace Gardalor.GUI
{
    internal class UnifiedLogHelper : IDisposable
    {
        private readonly Action<UnifiedLogListViewItem> _openEventInFullScreen;
        private readonly IChannelsProvider _channelsProvider;
        private readonly ICommonConfigReader _commonConfigReader;
        private readonly IArchiveEventsReader _archiveEventsReader;
        private readonly ICloseableContent _closeableContent;
        private readonly CloudUserConnectionInformationProvider _cloudUserConnectionInformationProvider;
        private readonly IUserTimeZoneSettingsProvider _timeZoneSettingsProvider;

        public UnifiedLogHelper(Action<UnifiedLogListViewItem> openEventInFullScreen, IChannelsProvider channelsProvider,
            ICommonConfigReader commonConfigReader, IArchiveEventsReader archiveEventsReader, ICloseableContent closeableContent,
            CloudUserConnectionInformationProvider cloudUserConnectionInformationProvider, IUserTimeZoneSettingsProvider timeZoneSettingsProvider)
        {
            _openEventInFullScreen = openEventInFullScreen;
            _channelsProvider = channelsProvider;
            _commonConfigReader = commonConfigReader ?? throw new ArgumentNullException(nameof(commonConfigReader));
            _archiveEventsReader = archiveEventsReader ?? throw new ArgumentNullException(nameof(archiveEventsReader));
            _closeableContent = closeableContent;
            _cloudUserConnectionInformationProvider = cloudUserConnectionInformationProvider;
            _timeZoneSettingsProvider = timeZoneSettingsProvider;
        }

        public CheckableChannelTreeBuilder ChannelsTreeBuilder { get; } = new CheckableChannelTreeBuilder();

        public UnifiedLogFilterTreeVm ChannelsTreeVm { get; } = new UnifiedLogFilterTreeVm(EventsWindow.ChannelsFilter);

        public UnifiedLogFilterTreeVm CategoriesTreeVm { get; } = new UnifiedLogFilterTreeVm(EventsWindow.CategoriesFilter);

        public UnifiedLogFilterTreeVm EventsTreeVm { get; } = new UnifiedLogFilterTreeVm(EventsWindow.EventsFilter);

        public UnifiedLogFilterTreeVm InitiatorsTreeVm { get; } = new UnifiedLogFilterTreeVm(EventsWindow.InitiatorsFilter);

        public void InitChannelsTree(ExtendedTabedTree tree)
        {
            InitTab(tree, BuildChannelsTree(tree.Tree));
        }

        public void InitCategoriesTree(ExtendedTabedTree tree)
        {
            InitTab(tree, BuildCategoriesTree());
        }

        public void InitEventsTree(ExtendedTabedTree tree)
        {
            InitTab(tree, BuildEventsTree());
        }

        public void InitInitiatorsTree(ExtendedTabedTree tree)
        {
            InitTab(tree, BuildInitiatorsTree());
        }

        public UnifiedLogFilterTreeVm BuildChannelsTree(IExtendedTree tree)
        {
            var channelsConfig = _commonConfigReader.GetCommonConfig().ChannelsConfig;
            var group = Support.AuthBase.CurrentUser?.Group;
            ChannelsTreeBuilder.BuildChannelsTree(tree, channelsConfig.RootSecObject, new ChannelsConfigReader(_commonConfigReader).GetAllConfigs()
                .Where(config => !config.Bindings.IsArchiveForbidden(group)).Select(config => config.ChDef.Id).ToList(), true);
            ChannelsTreeVm.TopNode = ChannelsTreeBuilder.TopVisibleNode;
            return ChannelsTreeVm;
        }

        public UnifiedLogFilterTreeVm BuildCategoriesTree()
        {
            CategoriesTreeVm.TopNode = CreateTree(CategoriesTreeVm.Name, Enum.GetValues(typeof(EventCategories)).Cast<EventCategories>()
                .Select(category => CreateNode(category.ToString(), new EventCategoryTreeModelContent { EventCategory = category })));
            return CategoriesTreeVm;
        }

        public UnifiedLogFilterTreeVm BuildEventsTree()
        {
            var eventTypes = _archiveEventsReader.GetEventTypes(true, true);
            EventsTreeVm.TopNode = CreateTree(EventsTreeVm.Name, eventTypes
                .Select(eventType => CreateNode(GetEventTypeName(eventType.Id), new EventTreeModelContent { EventId = eventType.Id })));
            return EventsTreeVm;
        }

        public UnifiedLogFilterTreeVm BuildInitiatorsTree()
        {
            InitiatorsTreeVm.TopNode = CreateTree(InitiatorsTreeVm.Name, Enum.GetValues(typeof(EventInitiatorTypes)).Cast<EventInitiatorTypes>()
                .Select(type => CreateNode(type.ToString(), new EventInitiatorTreeModelContent { EventInitiatorType = type })));
            return InitiatorsTreeVm;
        }

        public SelectedItemsStrict<Guid> GrubChannels()
        {
            return SelectedItemsStrict<Guid>.CreateStrictSelective(ChannelsTreeBuilder.GetCheckedChannelsGuids());
        }

        public SelectedItems<EventCategories> GrubEventCategories()
        {
            return GrubSelected<EventCategoryTreeModelContent, EventCategories>(CategoriesTreeVm, content => content.EventCategory);
        }

        public SelectedItemsStrict<Guid> GrubEvents()
        {
            return SelectedItemsStrict<Guid>.CreateStrictSelective(GetCheckedContents<EventTreeModelContent>(EventsTreeVm.TopNode)
                .Select(content => content.EventId));
        }

        public SelectedItems<EventInitiatorTypes> GrubInitiatorTypes()
        {
            return GrubSelected<EventInitiatorTreeModelContent, EventInitiatorTypes>(InitiatorsTreeVm, content => content.EventInitiatorType);
        }

        public SelectedItems<Guid> GrubEventInitiatorIds()
        {
            return SelectedItems<Guid>.CreateAll();
        }

        private static SelectedItems<T> GrubSelected<TContent, T>(UnifiedLogFilterTreeVm treeVm, Func<TContent, T> value)
            where TContent : TreeViewModelContent
        {
            if (!treeVm.IsActive)
            {
                return SelectedItems<T>.CreateAll();
            }

            return SelectedItems<T>.CreateSelective(GetCheckedContents<TContent>(treeVm.TopNode).Select(value).ToArray());
        }

        private static IEnumerable<TContent> GetCheckedContents<TContent>(CheckableTreeViewModel node)
            where TContent : TreeViewModelContent
        {
            if (node == null)
            {
                return Enumerable.Empty<TContent>();
            }

            var own = node.IsChecked == true && node.ModelContent is TContent content ? new[] { content } : Enumerable.Empty<TContent>();
            return own.Concat(node.Children.SelectMany(GetCheckedContents<TContent>));
        }

        private static CheckableTreeViewModel CreateTree(string header, IEnumerable<CheckableTreeViewModel> children)
        {
            var root = new CheckableTreeViewModel { Header = header };
            foreach (var child in children)
            {
                root.AddChild(child);
            }

            root.SetAllIsChecked(true);
            return root;
        }

        private static CheckableTreeViewModel CreateNode(string header, TreeViewModelContent content)
        {
            return new CheckableTreeViewModel { Header = header, ModelContent = content };
        }

        private static string GetEventTypeName(Guid eventTypeId)
        {
            var eventType = new[] { typeof(RawEvent).Assembly, typeof(SystemEventBase).Assembly }
                .SelectMany(Action_.ActionSettingsControlRegistry.LoadableTypes).FirstOrDefault(type => type.GUID == eventTypeId);
            return eventType?.Name ?? eventTypeId.ToString();
        }

        private static void InitTab(ExtendedTabedTree tree, UnifiedLogFilterTreeVm treeVm)
        {
            var topNode = treeVm.TopNode;
            tree.Header = treeVm.Name;
            tree.Tree.TopVisibleNode = topNode;
            tree.Tree.AfterInitializeTree();
            tree.IsActive = treeVm.IsActive;
            topNode.CheckedStateChanged += node => tree.IsActive = treeVm.IsActive;
        }

        public UnifiedLogListViewItem GetUnifiedLogItem(IArchiveEventWithInitiator archiveEvent)
        {
            var channel = _commonConfigReader.ConfigExists
                ? _commonConfigReader.GetCommonConfig().ChannelsConfig?.GetChannel(archiveEvent.ChannelId)
                : null;
            var rawEvent = archiveEvent.RawEvent;
            return new UnifiedLogListViewItem(archiveEvent.ChannelId, channel?.Name ?? string.Empty,
                rawEvent.EventTime.ToLocalTime(), rawEvent.GetType().GUID, rawEvent.GetType().Name, archiveEvent.IsAlarm)
            {
                IsEventWithoutArchive = channel != null && !channel.ArchiveEnabled && !channel.IsUseDeviceArchive
            };
        }

        public UnifiedLogListViewItem GetUnifiedLogItem(CoreEvent coreEvent)
        {
            var channel = _commonConfigReader.ConfigExists
                ? _commonConfigReader.GetCommonConfig().ChannelsConfig?.GetChannel(coreEvent.ChannelId)
                : null;
            var eventType = GetEventType(coreEvent);
            var eventTime = coreEvent.RawEvent?.EventTime ?? coreEvent.Time;
            return new UnifiedLogListViewItem(coreEvent.ChannelId, channel?.Name ?? string.Empty,
                eventTime.ToLocalTime(), eventType.GUID, eventType.Name, coreEvent.Category == EventCategories.AlarmingState)
            {
                IsEventWithoutArchive = channel != null && !channel.ArchiveEnabled && !channel.IsUseDeviceArchive
            };
        }

        /// <summary>
        /// Whether a live event passes the journal's filters: a channel event of a selected channel (a system
        /// event has no channel), of a selected category and event type, joined as the search joins them.
        /// </summary>
        public bool IsCorrectEventForRealTime(UnifiedLogEventsSearchParams searchParams, CoreEvent coreEvent)
        {
            if (searchParams == null || coreEvent == null)
            {
                return false;
            }

            if (coreEvent.RawEvent != null && !IsSelected(searchParams.SelectedChannels, coreEvent.ChannelId))
            {
                return false;
            }

            var categorySelected = IsSelected(searchParams.SelectedCategories, coreEvent.Category);
            var typeSelected = IsSelected(searchParams.SelectedEventTypes, GetEventType(coreEvent).GUID);
            return searchParams.TypeAndCategoryComparisonType == ComparisonType.Or
                ? categorySelected || typeSelected
                : categorySelected && typeSelected;
        }

        private static Type GetEventType(CoreEvent coreEvent)
        {
            return coreEvent.RawEvent != null ? coreEvent.RawEvent.GetType() : coreEvent.SystemEvent.GetType();
        }

        private static bool IsSelected<T>(SelectedItems<T> selectedItems, T item)
        {
            return selectedItems.All || selectedItems.Items.Contains(item);
        }

        public void OpenEventInFullScreen(IScrollableListViewItem item)
        {
            _openEventInFullScreen?.Invoke(item as UnifiedLogListViewItem);
        }

        public void Dispose()
        {
            ChannelsTreeBuilder.Dispose();
        }
    }
}
