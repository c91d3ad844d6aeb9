/*
 * Drives the archive marks screen. A search over a UTC time range fills a sorted mark list, and
 * selecting a mark points the embedded archive viewer at it. A go-to command raises
 * GoToArchiveEvent with the mark's channel and time. Applying the filter runs the mark search and
 * also reloads archive intervals around DateTimeStartUtc for the selected channels. Both loads are
 * independent async void calls, so neither waits for the other and each logs its own failures.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using CommonTools;

namespace Gardalor.GUI.ArchiveMarks
{
	internal class ArchiveMarksViewerViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Raised with the selected mark's ChannelId and MarkUtcTime; subscribers decide how to
		/// open the archive at that point.
		/// </summary>
		public event Action<Guid, DateTime> GoToArchiveEvent;

		/// <summary>
		/// Hour offset applied to the current UTC time, so the initial search range covers the last
		/// six hours.
		/// </summary>
		private const int DefaultHoursToStartUtcTime = -6;
		private readonly IArchiveMarksFinder _archiveMarksFinder;
		private readonly IArchiveVideoViewerGuiProvider _archiveVideoViewerGuiProvider;
		private readonly ArchiveIntervalsProvider _archiveIntervalsProvider;
		private readonly IChannelsProvider _channelsProvider;

		private ObservableCollection<CustomArchiveMarkEvent> _archiveMarkEvents;

		public ObservableCollection<CustomArchiveMarkEvent> ArchiveMarkEvents
		{
			get => _archiveMarkEvents;
			set
			{
				if (value == _archiveMarkEvents) return;
				_archiveMarkEvents = value;
				OnPropertyChanged();
			}
		}

		private CustomArchiveMarkEvent _selectedArchiveMark;

		public CustomArchiveMarkEvent SelectedArchiveMark
		{
			get => _selectedArchiveMark;
			set
			{
				if (value == _selectedArchiveMark) return;
				_selectedArchiveMark = value;
				OnPropertyChanged();
				OnPropertyChanged(nameof(CanExecuteGoToArchive));
			}
		}

		/// <summary>
		/// When true the marks are listed oldest first; when false, newest first.
		/// </summary>
		public bool UseBackwardOrder { get; set; }

		public DateTime DateTimeStartUtc { get; set; }

		public DateTime DateTimeEndUtc { get; set; }

		public ICommand SelectionChangedCommand { get; set; }

		public ICommand ApplyFilterCommand { get; set; }

		public ICommand GoToArchiveCommand { get; set; }

		public ICommand DisplayDateChangedCommand { get; set; }

		private bool _isSearchStarted;

		public bool IsSearchStarted
		{
			get => _isSearchStarted;
			set
			{
				if (value == _isSearchStarted) return;
				_isSearchStarted = value;
				OnPropertyChanged();
			}
		}

		private List<ArchiveDateTimeInterval> _archiveDateTimeIntervals;
		public List<ArchiveDateTimeInterval> ArchiveDateTimeIntervals
		{
			get => _archiveDateTimeIntervals;
			set
			{
				if (value == _archiveDateTimeIntervals) return;
				_archiveDateTimeIntervals = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Mirrors the go-to command's can-execute check for binding; it is computed on each read
		/// and announced when the selected mark changes.
		/// </summary>
		public bool CanExecuteGoToArchive => CanExecuteGoToArchiveCommand(null);


		public ArchiveMarksViewerViewModel(IArchiveMarksFinder archiveMarksFinder, 
			IArchiveVideoViewerGuiProvider archiveVideoViewerGuiProvider, 
			ArchiveIntervalsProvider archiveIntervalsProvider, 
			IChannelsProvider channelsProvider)
		{
			_archiveMarksFinder = archiveMarksFinder;
			_archiveVideoViewerGuiProvider = archiveVideoViewerGuiProvider;
			_archiveIntervalsProvider = archiveIntervalsProvider;
			_channelsProvider = channelsProvider;
			DateTimeStartUtc = DateTime.UtcNow.AddHours(DefaultHoursToStartUtcTime);
			DateTimeEndUtc = DateTime.UtcNow;

			SelectionChangedCommand = new RelayCommand(OnSelectionChangedCommand);
			ApplyFilterCommand = new RelayCommand(OnApplyFilterCommand);
			GoToArchiveCommand = new RelayCommand(OnGoToArchiveCommand, CanExecuteGoToArchiveCommand);
			DisplayDateChangedCommand = new RelayCommand(OnDisplayDateChangedCommand);

			AnalyticsClient.SendEvent("WatchAllArchiveMarks");
		}

		/// <summary>
		/// Loads archive intervals for the selected channels from one month before to one month
		/// after the given date, e.g. the 15th of a month gives the 15th of the previous month
		/// through the 15th of the next. The argument is turned into text and parsed back, so any
		/// object whose text parses as a date is accepted; parse or load failures are logged, not
		/// rethrown.
		/// </summary>
		private async void OnDisplayDateChangedCommand(object o)
		{
			try
			{
				var channelIds = _channelsProvider.GetSelectedChannels();
				var dateTime = DateTime.Parse(o.ToString()).ToUniversalTime();
				var archiveIntervals = await _archiveIntervalsProvider.GetArchiveIntervalsAsync(channelIds, dateTime.AddMonths(-1), dateTime.AddMonths(1));

				ArchiveDateTimeIntervals = archiveIntervals;
			}
			catch (Exception exception)
			{
				exception.LogAll("OnDisplayDateChangedCommand");
			}
		}

		public async void FindArchiveMarks()
		{
			try
			{
				// Set while the search runs so the view can show progress; it is reset once the
				// load completes or fails.
				IsSearchStarted = true;
				var foundArchiveMarks = await _archiveMarksFinder.FindArchiveMarksAsync(DateTimeStartUtc, DateTimeEndUtc);

				// A new collection is assigned rather than refilling the old one, so the setter's
				// change notification rebinds the list.
				ArchiveMarkEvents = UseBackwardOrder
					? new ObservableCollection<CustomArchiveMarkEvent>(
						foundArchiveMarks.OrderBy(t => t.MarkUtcTime))
					: new ObservableCollection<CustomArchiveMarkEvent>(
						foundArchiveMarks.OrderByDescending(t => t.MarkUtcTime));

				AnalyticsClient.SendEvent("FindArchiveMarks", foundArchiveMarks.Count.ToString());
				IsSearchStarted = false;
			}
			catch (Exception exception)
			{
				exception.LogAll("FindArchiveMarks");
				IsSearchStarted = false;
			}
		}

		private bool CanExecuteGoToArchiveCommand(object o)
		{
			// No selection, or a mark on the system event id, cannot be opened; otherwise access
			// depends on the current user's group having expert mode.
			if (SelectedArchiveMark == null || SelectedArchiveMark.ChannelId == CoreEvent.SystemEventId )
				return false;
			return Support.AuthBase.CurrentUser.Group.CanAccessExpertMode;
		}

		private void OnGoToArchiveCommand(object obj)
		{
			var eventGuid = SelectedArchiveMark.ChannelId;
			var eventUtcTime = SelectedArchiveMark.MarkUtcTime;
			GoToArchiveEvent?.Invoke(eventGuid, eventUtcTime);
		}

		private void OnApplyFilterCommand(object o)
		{
			FindArchiveMarks();
			// FindArchiveMarks is async void, so this starts while the mark search is still
			// pending.
			OnDisplayDateChangedCommand(DateTimeStartUtc.ToLocalTime());
		}

		private void OnSelectionChangedCommand(object o)
		{
			// Clearing the selection hides the archive viewer instead of leaving the last mark's
			// video on screen.
			if (SelectedArchiveMark == null)
			{
				_archiveVideoViewerGuiProvider.ChangeVisibility(Visibility.Hidden);
				return;
			}

			// The viewer is pointed at the mark before it is made visible.
			_archiveVideoViewerGuiProvider.SwitchChannelOrFindNext(SelectedArchiveMark.EventGuid,
				SelectedArchiveMark.ChannelId, SelectedArchiveMark.MarkUtcTime);

			_archiveVideoViewerGuiProvider.ChangeVisibility(Visibility.Visible);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
