using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    public class MenuAction : BaseViewModel
    {
        public MenuAction()
            : this(0)
        {
        }

        public MenuAction(IMenuActionBehavior behavior)
            : this(0, 0, behavior)
        {
        }

        public MenuAction(MenuActionGroup group, MenuActionBehavior action, IMenuActionBehavior behavior)
            : this((int)group, (int)action, behavior)
        {
        }

        public MenuAction(int groupIndex, int itemIndex = 0, IMenuActionBehavior behavior = null)
        {
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
            Behavior = behavior;
            Visibility = Visibility.Visible;
            Command = new RelayCommand(_ => Click?.Invoke(this, new RoutedEventArgs()));
        }

        /// <summary>
        /// Подпункты меню.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MenuAction> Items { get; } = new System.Collections.ObjectModel.ObservableCollection<MenuAction>();

        /// <summary>
        /// Выбор пункта, если команду пункта не заменили.
        /// </summary>
        public event RoutedEventHandler Click;

        public int GroupIndex { get; }

        public int ItemIndex { get; }

        public IMenuActionBehavior Behavior { get; }

        public object Header
        {
            get => NotifyPropertyGet(() => Header);
            set => NotifyPropertySet(() => Header, value);
        }

        public ICommand Command
        {
            get => NotifyPropertyGet(() => Command);
            set => NotifyPropertySet(() => Command, value);
        }

        public object CommandParameter
        {
            get => NotifyPropertyGet(() => CommandParameter);
            set => NotifyPropertySet(() => CommandParameter, value);
        }

        public bool IsCheckable
        {
            get => NotifyPropertyGet(() => IsCheckable);
            set => NotifyPropertySet(() => IsCheckable, value);
        }

        public bool IsChecked
        {
            get => NotifyPropertyGet(() => IsChecked);
            set => NotifyPropertySet(() => IsChecked, value);
        }

        public Visibility Visibility
        {
            get => NotifyPropertyGet(() => Visibility);
            set => NotifyPropertySet(() => Visibility, value);
        }

        public bool IsImage
        {
            get => NotifyPropertyGet(() => IsImage);
            set => NotifyPropertySet(() => IsImage, value);
        }

        public bool IsOnlyImage
        {
            get => NotifyPropertyGet(() => IsOnlyImage);
            set => NotifyPropertySet(() => IsOnlyImage, value);
        }

        public int IconIndex
        {
            get => NotifyPropertyGet(() => IconIndex);
            set => NotifyPropertySet(() => IconIndex, value);
        }

        public DataTemplate PathImage
        {
            get => NotifyPropertyGet(() => PathImage);
            set => NotifyPropertySet(() => PathImage, value);
        }

        public Popup Popup
        {
            get => NotifyPropertyGet(() => Popup);
            set => NotifyPropertySet(() => Popup, value);
        }

        public object AdditionalInfo
        {
            get => NotifyPropertyGet(() => AdditionalInfo);
            set => NotifyPropertySet(() => AdditionalInfo, value);
        }

        public System.Guid ChannelId
        {
            get => NotifyPropertyGet(() => ChannelId);
            set => NotifyPropertySet(() => ChannelId, value);
        }
    }
}
