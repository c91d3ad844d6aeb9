using System;
using System.Windows.Input;
using System.Windows.Media;
using GUISDK.Helpers;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Найденный объект в списках кандидатов и выбранных: картинка, подсказка, отметка выбора.
    /// </summary>
    internal class CrossCameraMotionObjectViewModel : BaseViewModel
    {
        private readonly IMotionObjectToolTipCreator _toolTipCreator;
        private readonly GroupTrackingStepProcessor _stepProcessor;

        public event Action<CrossCameraMotionObjectViewModel> PatternActivated;
        public event Action<CrossCameraMotionObjectViewModel> CheckedStateChanged;

        public CrossCameraMotionObjectViewModel(CrossCameraMotionObjectModel model, IMotionObjectToolTipCreator toolTipCreator,
            GroupTrackingStepProcessor stepProcessor, bool isChecked)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
            _toolTipCreator = toolTipCreator;
            _stepProcessor = stepProcessor;
            IsChecked = isChecked;
            IsStartObject = stepProcessor != null && stepProcessor.StartCrossCameraMotionObjectModel.Id == model.Id;
            ActivateCommand = new RelayCommand(o => PatternActivated?.Invoke(this));
        }

        public CrossCameraMotionObjectModel Model { get; }

        public DateTime LocalTime => Model.TimeUtc.ToLocalTime();

        public bool IsStartObject { get; }

        public string ToolTip => _toolTipCreator?.CreateToolTip(Model);

        public ICommand ActivateCommand { get; }

        public ImageSource Image
        {
            get { return NotifyPropertyGet(() => Image); }
            set { NotifyPropertySet(() => Image, value); }
        }

        public bool IsFrameLoaded
        {
            get { return NotifyPropertyGet(() => IsFrameLoaded); }
            set { NotifyPropertySet(() => IsFrameLoaded, value); }
        }

        public bool IsChecked
        {
            get { return NotifyPropertyGet(() => IsChecked); }
            set
            {
                if (IsChecked == value)
                {
                    return;
                }

                NotifyPropertySet(() => IsChecked, value);
                CheckedStateChanged?.Invoke(this);
            }
        }
    }
}
