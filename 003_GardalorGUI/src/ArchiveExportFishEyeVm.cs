using System;
using System.Collections.Generic;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    /// <summary>
    /// Есть ли у выбранного для выгрузки канала настройки коррекции «рыбьего глаза».
    /// </summary>
    internal class ArchiveExportFishEyeVm : BaseViewModel
    {
        private readonly Dictionary<Guid, GridCellConfig> _cellConfigsWithFishEye;

        public ArchiveExportFishEyeVm(Dictionary<Guid, GridCellConfig> cellConfigsWithFishEye)
        {
            _cellConfigsWithFishEye = cellConfigsWithFishEye;
        }

        public bool IsSelectedChannelWithFishEye
        {
            get => NotifyPropertyGet(() => IsSelectedChannelWithFishEye);
            private set => NotifyPropertySet(() => IsSelectedChannelWithFishEye, value);
        }

        public void SetSelectedChannel(Guid channelId)
        {
            IsSelectedChannelWithFishEye = _cellConfigsWithFishEye != null && _cellConfigsWithFishEye.ContainsKey(channelId);
        }
    }
}
