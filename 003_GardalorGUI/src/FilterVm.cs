using GUISDK.Helpers;

namespace Gardalor.GUI
{
    /// <summary>
    /// Фильтр событий панели ТАЛ, который пользователь включает или выключает.
    /// </summary>
    internal class FilterVm : BaseViewModel
    {
        public FilterVm(FilterAction filterType)
        {
            FilterType = filterType;
        }

        public FilterAction FilterType { get; }

        public bool IsActive
        {
            get => NotifyPropertyGet(() => IsActive);
            set => NotifyPropertySet(() => IsActive, value);
        }
    }
}
