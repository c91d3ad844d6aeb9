namespace Gardalor.GUI.CrossCameraTracking
{
    using System;
    using System.Windows.Input;
    using Gardalor;
    using Config;
    using GUISDK.Helpers;

    /// <summary>
    /// Модель представления (ViewModel) для фильтра камер на странице поиска по разным камерам
    /// </summary>
    internal class CrossCameraChannelsFilterViewModel: BaseViewModel
    {
        /// <summary> Закрывается представление </summary>
        public event Action Closed;

        /// <summary> Выбранные камеры были изменены пользователем </summary>
        public event Action ChannelsSelectedChanged;

        /// <summary> Команда для закрытия представления </summary>
        public ICommand CloseCommand
        {
            get { return NotifyPropertyGet(() => CloseCommand); }
            private set { NotifyPropertySet(() => CloseCommand, value); }
        }

        /// <summary> Команда, которая скрывает текущее представление и устанавливает выбранные камеры </summary>
        public ICommand ApplyFilterCommand
        {
            get { return NotifyPropertyGet(() => ApplyFilterCommand); }
            private set { NotifyPropertySet(() => ApplyFilterCommand, value); }
        }

        /// <summary> Провайдер списка доступных пользователю камер </summary>
        public IChannelsProvider ChannelsProvider
        {
            get { return NotifyPropertyGet(() => ChannelsProvider); }
            private set { NotifyPropertySet(() => ChannelsProvider, value); }
        }

        public ChannelsSelectorViewModel ChannelsSelectorViewModel
        {
            get { return NotifyPropertyGet(() => ChannelsSelectorViewModel); }
            private set { NotifyPropertySet(() => ChannelsSelectorViewModel, value); }
        }

        public CrossCameraChannelsFilterViewModel(IChannelsProvider channelsProvider,
                                                  FrameDecodingService frameDecodingService,
                                                  ISecObjectDescription secObjectDescription)
        {
            if (channelsProvider == null)
                throw new GardalorException("external data для компонента фильтра камер в МТ = null");
            if (frameDecodingService == null)
                throw new ArgumentNullException("frameDecodingService");
            if (secObjectDescription == null)
                { throw new ArgumentNullException("secObjectDescription"); }
            
            ChannelsProvider = channelsProvider;
            ChannelsSelectorViewModel = new ChannelsSelectorViewModel(frameDecodingService, secObjectDescription);

            CloseCommand       = new RelayCommand(OnCloseCommand);
            ApplyFilterCommand = new RelayCommand(OnApplyFilter);
        }
        
        /// <summary> Обработка команды ApplyFilterCommand </summary>
        /// <param name="o"></param>
        private void OnApplyFilter(object o)
        {
            RaiseChannelsSelectedChanged();
            Close();
        }

        /// <summary> Обработка команды CloseCommand </summary>
        /// <param name="o"></param>
        private void OnCloseCommand(object o)
        {
            Close();
        }

        private void Close()
        {
            if(Closed != null)
                Closed();
        }

        private void RaiseChannelsSelectedChanged()
        {
            if(ChannelsSelectedChanged != null)
                ChannelsSelectedChanged();
        }
    }
}
