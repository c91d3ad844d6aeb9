using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Gardalor.Gis;
using GUISDK.Helpers;

namespace Gardalor.GUI.Gis.SensorAndRelay
{
    public sealed class SensorAndRelayViewModel : BaseViewModel
    {
        private const int IoNumbersCount = 16;

        public SensorAndRelayViewModel(string ioName, int ioNumber, IoType ioType)
        {
            IoNumbers = Enumerable.Range(1, IoNumbersCount).ToList();
            Types = Enum.GetValues(typeof(IoType)).Cast<IoType>().ToList();
            IoName = ioName;
            SelectedIoNumberIndex = Math.Max(0, Math.Min(IoNumbersCount, ioNumber) - 1);
            SelectedTypeIndex = (int)ioType;
            OkCommand = new RelayCommand(o =>
            {
                if (!string.IsNullOrWhiteSpace(IoName))
                    OnDialogClosed(true);
            });
            CancelCommand = new RelayCommand(o => OnDialogClosed(false));
        }

        public event EventHandler<bool> DialogClosed;

        public List<int> IoNumbers { get; }

        public List<IoType> Types { get; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        public string IoName
        {
            get { return NotifyPropertyGet(() => IoName); }
            set { NotifyPropertySet(() => IoName, value); }
        }

        public int SelectedIoNumberIndex
        {
            get { return NotifyPropertyGet(() => SelectedIoNumberIndex); }
            set { NotifyPropertySet(() => SelectedIoNumberIndex, value); }
        }

        public int SelectedTypeIndex
        {
            get { return NotifyPropertyGet(() => SelectedTypeIndex); }
            set { NotifyPropertySet(() => SelectedTypeIndex, value); }
        }

        private void OnDialogClosed(bool dialogResult)
        {
            DialogClosed?.Invoke(this, dialogResult);
        }
    }
}
