/*
 * Acts as the view model for a slide show of tracking frames, driven by an `ISlideShowService`.
 * The next, previous and auto-play commands only ask the service for a frame asynchronously. The
 * new frame arrives later through the `SlideShowImageModelCame` event, and the handler copies its
 * image, position, count and caption into bindable properties. The auto-play toggle starts or
 * stops a one-second dispatcher timer, and each tick asks for the next frame in the same way as
 * the next command. `Dispose` detaches from the service event and stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GUISDK.Helpers;

namespace Gardalor.GUI.CrossCameraTracking
{
	internal class SlideShowViewModel : BaseViewModel, IDisposable
	{
		private readonly ISlideShowService _slideShowService;
		private readonly DispatcherTimer _autoSlideShowTimer;

		public SlideShowImageModel SlideShowImageModel
		{
			get { return NotifyPropertyGet(() => SlideShowImageModel); }
			private set { NotifyPropertySet(() => SlideShowImageModel, value); }
		}

		public int SlideShowImagePosition
		{
			get { return NotifyPropertyGet(() => SlideShowImagePosition); }
			private set { NotifyPropertySet(() => SlideShowImagePosition, value); }
		}

		public int SlideShowImageCount
		{
			get { return NotifyPropertyGet(() => SlideShowImageCount); }
			private set { NotifyPropertySet(() => SlideShowImageCount, value); }
		}

		public bool IsAutoSlideShowActivated
		{
			get { return NotifyPropertyGet(() => IsAutoSlideShowActivated); }
			private set { NotifyPropertySet(() => IsAutoSlideShowActivated, value); }
		}

		public string CurrentSlideShowImageInfo
		{
			get { return NotifyPropertyGet(() => CurrentSlideShowImageInfo); }
			private set { NotifyPropertySet(() => CurrentSlideShowImageInfo, value); }
		}

		public ICommand AutoSlideShowCommand
		{
			get { return NotifyPropertyGet(() => AutoSlideShowCommand); }
			private set { NotifyPropertySet(() => AutoSlideShowCommand, value); }
		}

		public ICommand GetNextFrameCommand
		{
			get { return NotifyPropertyGet(() => GetNextFrameCommand); }
			private set { NotifyPropertySet(() => GetNextFrameCommand, value); }
		}

		public ICommand GetPrevFrameCommand
		{
			get { return NotifyPropertyGet(() => GetPrevFrameCommand); }
			private set { NotifyPropertySet(() => GetPrevFrameCommand, value); }
		}

		public SlideShowViewModel(ISlideShowService slideShowService)
		{
			if (slideShowService == null)
				throw new ArgumentNullException("slideShowService");

			// All three commands ignore their parameter.
			AutoSlideShowCommand = new RelayCommand(OnAutoSlideShowCommand);
			GetNextFrameCommand = new RelayCommand(OnGetNextFrameCommand);
			GetPrevFrameCommand = new RelayCommand(OnGetPrevFrameCommand);

			IsAutoSlideShowActivated = false;

			SlideShowImageCount = slideShowService.SlideShowImagesCount;

			_slideShowService = slideShowService;
			// The handler is attached before the first request, so the first frame's arrival is
			// not missed.
			_slideShowService.SlideShowImageModelCame += OnSlideShowImageModelCame;
			_slideShowService.GetFirstFrameAsync();

			// The service position is shown plus one, so a service position of 0 appears as 1. The
			// count is read again here, after the first request.
			SlideShowImagePosition = _slideShowService.SlideShowCurrentPosition + 1;
			SlideShowImageCount = _slideShowService.SlideShowImagesCount;

			// The timer starts disabled and runs on the application dispatcher, so each tick runs
			// on the UI thread at one-second intervals.
			_autoSlideShowTimer = new DispatcherTimer(new TimeSpan(0, 0, 1), SDKCommon.DefaultPluginDispatcherPriority, AutoSlideShowTimerOnTick, Application.Current.Dispatcher) { IsEnabled = false };
		}

		public void Dispose()
		{
			_slideShowService.SlideShowImageModelCame -= OnSlideShowImageModelCame;
			_autoSlideShowTimer.Stop();
		}

		/// <summary>
		/// The count and position are read again on each arrival, because the service may have
		/// changed them. With position 3 and count 10, the caption reads "name,  time  (3
		/// &lt;localized preposition&gt; 10)".
		/// </summary>
		private void OnSlideShowImageModelCame(SlideShowImageModel model)
		{
			SlideShowImageModel = model;
			SlideShowImageCount = _slideShowService.SlideShowImagesCount;
			SlideShowImagePosition = _slideShowService.SlideShowCurrentPosition + 1;
			CurrentSlideShowImageInfo = String.Format("{0},  {1}  ({2} {3} {4})", model.ChannelName, model.FrameTime, SlideShowImagePosition, Localization.Strings.GUI.CrossCameraTracking.PrepositionOf, SlideShowImageCount);
		}

		/// <summary>
		/// Toggles auto-play: the timer state and `IsAutoSlideShowActivated` change together, so
		/// the bound flag always matches whether ticks are running.
		/// </summary>
		private void OnAutoSlideShowCommand(object o)
		{
			if (!IsAutoSlideShowActivated)
			{
				_autoSlideShowTimer.Start();
				IsAutoSlideShowActivated = true;
			}
			else
			{
				_autoSlideShowTimer.Stop();
				IsAutoSlideShowActivated = false;
			}
		}

		/// <summary>
		/// A tick only requests the next frame. Where playback stops at the end of the frames
		/// depends on the service, not on this timer.
		/// </summary>
		private void AutoSlideShowTimerOnTick(object sender, EventArgs eventArgs)
		{
			OnGetNextFrameCommand(sender);
		}

		private void OnGetNextFrameCommand(object o)
		{
			_slideShowService.GetNextFrameAsync();
		}

		private void OnGetPrevFrameCommand(object o)
		{
			_slideShowService.GetPrevFrameAsync();
		}
	}
}
