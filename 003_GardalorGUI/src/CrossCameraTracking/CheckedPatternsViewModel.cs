using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GUISDK.Helpers;

namespace Gardalor.GUI.CrossCameraTracking
{
    /// <summary>
    /// Просмотр выбранных объектов с возможностью убрать объект из выбранных (кроме начального).
    /// </summary>
    internal class CheckedPatternsViewModel : BaseViewModel, IDisposable
    {
        private readonly IRepository<CrossCameraMotionObjectViewModel> _repository;

        public CheckedPatternsViewModel(CrossCameraTrackingLeftViewModel leftViewModel)
        {
            if (leftViewModel == null)
                throw new ArgumentNullException(nameof(leftViewModel));

            _repository = leftViewModel;
            CheckedList = leftViewModel.CheckedList;
            RemoveCommand = new RelayCommand(o => Remove(o as CrossCameraMotionObjectViewModel));
        }

        public ReadOnlyObservableCollection<CrossCameraMotionObjectViewModel> CheckedList { get; }

        public ICommand RemoveCommand { get; }

        public void Dispose()
        {
        }

        private void Remove(CrossCameraMotionObjectViewModel pattern)
        {
            if (pattern == null || pattern.IsStartObject)
                return;

            _repository.RemoveElement(pattern);
            pattern.IsChecked = false;
        }
    }
}
