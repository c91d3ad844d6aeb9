/*
 * A WPF user control that shows one clickable icon per grid type offered by an
 * IGridTypesController and highlights the controller's current grid type. Assigning
 * GridTypesController moves event subscriptions from the old controller to the new one and clears
 * the buttons. The buttons are rebuilt when the controller raises ExternalDataInitialized or
 * AvailableGridTypesChanged, or when Reinitialize is called directly. A click asks the controller
 * to change the type, and the controller's GridTypeChanged event then moves the highlight and
 * re-raises this control's own GridTypeChanged. _gridTypes, _toolTips and the GButtons children
 * share indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for GridTypeSelector.xaml
    /// </summary>
    public partial class GridTypeSelector : UserControl, IDisposable
    {
        /// <summary>
        /// Any change runs ExternalDataPropertyChanged, which rewires the handlers and clears the
        /// buttons.
        /// </summary>
        public static readonly DependencyProperty GridTypesControllerProperty =
            DependencyProperty.Register(
                "GridTypesController",
                typeof(IGridTypesController),
                typeof(GridTypeSelector),
                new PropertyMetadata(null, ExternalDataPropertyChanged));

        /// <summary>
        /// Read only inside Reinitialize to pick the icon set, so changing it later has no effect
        /// until the buttons are rebuilt.
        /// </summary>
        public static readonly DependencyProperty GridTypeSelectorUsingProperty =
                DependencyProperty.Register(
                    "GridTypeSelectorUsing",
                    typeof(Images.GridTypeSelectorUsing),
                    typeof(GridTypeSelector),
                    new PropertyMetadata(Images.GridTypeSelectorUsing.MainClientPanel));

        /// <summary>
        /// Button i (its container's Tag is i) stands for _gridTypes[i].
        /// </summary>
        private readonly List<Config.GridTypes> _gridTypes = new List<Config.GridTypes>();
        private readonly List<string> _toolTips = new List<string>();
        /// <summary>
        /// Stays null until Reinitialize finds the selected type, and OnGridTypeChanged does
        /// nothing while it is null.
        /// </summary>
        private Images.GridTypeTemplate _selectedControl;

        public GridTypeSelector()
        {
            InitializeComponent();
        }


        public IGridTypesController GridTypesController
        {
            get { return (IGridTypesController)GetValue(GridTypesControllerProperty); }
            set
            {
                SetValue(GridTypesControllerProperty, value);
            }
        }

        public Images.GridTypeSelectorUsing GridTypeSelectorUsing
        {
            get { return (Images.GridTypeSelectorUsing)GetValue(GridTypeSelectorUsingProperty); }
            set { SetValue(GridTypeSelectorUsingProperty, value); }
        }

        public event Action<Config.GridTypes> GridTypeChanged;

        /// <summary>
        /// Reads straight through the controller, so this throws NullReferenceException when no
        /// controller is assigned.
        /// </summary>
        public Config.GridTypes CurrentGridType
        {
            get { return GridTypesController.CurrentGridType; }
        }

        public void Dispose()
        {
            try
            {
                // Handlers are detached and the controller is cleared in this order; setting it to
                // null also runs ExternalDataPropertyChanged. Any exception is written to the
                // console and not rethrown.
                ButtonsDispose();

                if (GridTypesController != null)
                {
                    GridTypesController.GridTypeChanged -= OnGridTypeChanged;
                    GridTypesController = null;
                }

                GridTypeChanged = null;
            }
            catch (Exception le)
            {
                Common.Helper.writeConsoleLine("grid types selector dispose exception " + le.Message);
            }
        }

        /// <summary>
        /// Rebuilds everything from the list. For [A, B, C] with B selected, containers get Tags 0,
        /// 1 and 2, and only B's icon is marked selected. If the selected type is absent, no icon
        /// is highlighted.
        /// </summary>
        public void Reinitialize(List<Config.GridTypes> avaliableGridTypes,
            Config.GridTypes selectedGridType)
        {
            _gridTypes.Clear();
            _toolTips.Clear();
            GButtons.Children.Clear();
            var index = 0;

            var icons = new Images.GridTypeIcons();

            foreach (var gridType in avaliableGridTypes)
            {
                _gridTypes.Add(gridType);
                var type = icons.GetGridIcon(gridType, GridTypeSelectorUsing);

                if (gridType == selectedGridType)
                {
                    _selectedControl = type;
                    type.IsSelected = true;
                }

                type.Width = 42;
                type.Height = 42;

                _toolTips.Add(Config.GridTypesHelper.TypeDescriptionShort(gridType));

                var container = new ContentControl
                {
                    Tag = index,
                    Margin = new Thickness(5, 2, 5, 2)
                };
                // The handler goes on the container rather than the icon, and ButtonsDispose
                // removes it from the container.
                container.MouseLeftButtonDown += place_MouseLeftButtonDown;
                GButtons.Children.Add(container);
                container.Content = type;
                container.ToolTip = _toolTips[index];
                index++;
            }
        }

        private void place_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var contentControl = sender as ContentControl;
            if (contentControl == null)
            {
                return;
            }

            // Clicks on disabled icons are ignored. The highlight is not moved here but later,
            // when the controller raises GridTypeChanged.
            if (((Images.GridTypeTemplate)contentControl.Content).IsEnabled)
            {
                var value = _gridTypes[(int)contentControl.Tag];
                GridTypesController.SetGridType(value);
                UserActionsSenderFromGUI.AddUserAction(
                    "ChangeGridTypeFromMainPanel", value.ToString());
            }
        }

        /// <summary>
        /// Hides every button positioned before the given type. For [A, B, C, D] with C, the index
        /// is 2, so A and B collapse and C and D show. An unknown type leaves visibility unchanged.
        /// </summary>
        public void CollapseGridTypesLessThenCurrent(
            Config.GridTypes currentGridTypes)
        {
            var index = _gridTypes.IndexOf(currentGridTypes);
            if (index < 0)
            {
                return;
            }

            for (var i = 0; i < _gridTypes.Count; i++)
            {
                ((ContentControl)GButtons.Children[i]).Visibility = i < index
                        ? Visibility.Collapsed
                        : Visibility.Visible;
            }
        }

        private void RaiseGridTypeChanged(Config.GridTypes type)
        {
            // Copying to a local keeps the delegate from turning null between the check and the
            // call.
            var gridTypeChanged = GridTypeChanged;
            gridTypeChanged?.Invoke(type);
        }

        /// <summary>
        /// If no icon was ever selected, this returns early and the outer event is not raised.
        /// Otherwise the old highlight is cleared first, so an unknown type leaves no icon
        /// highlighted.
        /// </summary>
        private void OnGridTypeChanged()
        {
            if (_selectedControl == null)
            {
                return;
            }

            _selectedControl.IsSelected = false;

            var index = _gridTypes.IndexOf(CurrentGridType);
            if (index < 0)
            {
                return;
            }

            var type =
                (GButtons.Children[index] as ContentControl)?.Content as Images.GridTypeTemplate;
            if (type == null)
            {
                return;
            }

            _selectedControl = type;
            _selectedControl.IsSelected = true;

            RaiseGridTypeChanged(CurrentGridType);
        }

        private void ButtonsDispose()
        {
            // The filter keeps only the ContentControl containers that Reinitialize created.
            foreach (var button in GButtons.Children.Cast<object>().OfType<IFrameworkInputElement>())
            {
                button.MouseLeftButtonDown -= place_MouseLeftButtonDown;
            }

            GButtons.Children.Clear();
        }

        private void Initialize()
        {
            // Leaving ExternalDataInitialized means it triggers a rebuild once, while
            // AvailableGridTypesChanged stays subscribed. Removing GridTypeChanged before adding
            // it keeps the handler from being attached twice.
            GridTypesController.ExternalDataInitialized -= Initialize;
            GridTypesController.GridTypeChanged -= OnGridTypeChanged;
            GridTypesController.GridTypeChanged += OnGridTypeChanged;

            Reinitialize(GridTypesController.AvailableGridTypes, GridTypesController.CurrentGridType);
        }

        private static void ExternalDataPropertyChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs externalDataPropertyChangedEventArgs)
        {
            // A static callback, so the instance comes from the sender. The buttons are always
            // cleared here, and a new controller's buttons appear only after it raises one of its
            // two data events.
            var gridTypeSelector = (GridTypeSelector)dependencyObject;

            var oldGridTypesController = externalDataPropertyChangedEventArgs.OldValue as IGridTypesController;
            var newGridTypesController = externalDataPropertyChangedEventArgs.NewValue as IGridTypesController;

            if (oldGridTypesController != null)
            {
                oldGridTypesController.GridTypeChanged -= gridTypeSelector.OnGridTypeChanged;
                oldGridTypesController.ExternalDataInitialized -= gridTypeSelector.Initialize;
                oldGridTypesController.AvailableGridTypesChanged -= gridTypeSelector.Initialize;
            }

            gridTypeSelector._gridTypes.Clear();
            gridTypeSelector._toolTips.Clear();
            gridTypeSelector.ButtonsDispose();

            if (newGridTypesController != null)
            {
                newGridTypesController.ExternalDataInitialized += gridTypeSelector.Initialize;
                newGridTypesController.AvailableGridTypesChanged += gridTypeSelector.Initialize;
                newGridTypesController.GridTypeChanged += gridTypeSelector.OnGridTypeChanged;
            }
        }
    }
}
