using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Gardalor.ClientServer.Videowall;
using GUISDK.Helpers;

namespace Gardalor.GUI.Videowall
{
    internal class VideowallGridVm : BaseViewModel, IVideowallGridVm
    {
        private readonly ObservableCollection<VideowallMonitorVm> _monitors = new ObservableCollection<VideowallMonitorVm>();

        public VideowallGridVm()
        {
            Monitors = new ReadOnlyObservableCollection<VideowallMonitorVm>(_monitors);
            SelectedGridType = VideowallGridTypes.Grid2X2;
        }

        public event Action<VideowallGridTypes> VideowallGridTypeChanged;

        public ReadOnlyObservableCollection<VideowallMonitorVm> Monitors { get; }

        public int ColumnsCount
        {
            get { return NotifyPropertyGet(() => ColumnsCount); }
            private set { NotifyPropertySet(() => ColumnsCount, value); }
        }

        public VideowallGridTypes SelectedGridType
        {
            get { return NotifyPropertyGet(() => SelectedGridType); }
            set
            {
                NotifyPropertySet(() => SelectedGridType, value);
                ColumnsCount = value.ToVideowallGridTypeEx().GetColumnCount();
                VideowallGridTypeChanged?.Invoke(value);
            }
        }

        public void SetMonitors(IEnumerable<VideowallMonitorVm> monitors)
        {
            _monitors.Clear();
            foreach (var monitor in monitors)
                _monitors.Add(monitor);
        }
    }
}
