/*
 * Edits the ordered list of alert settings that belong to one channel. The list box shows `tours`,
 * an observable copy of the channel's Alerts list. Every move, add and delete is applied to both
 * lists, so the two keep the same order. Selecting an item makes it the DataContext and loads it
 * into the nested editor, which fills the type and direction combo boxes, loads the alert into the
 * drawing control and owns the bitmap that incoming video frames are written into. A toggle
 * decides whether the channel's other alerts are drawn behind the selected one. Channel must be
 * set before any add, delete or move, since those write straight to chDef.Alerts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using GUISDK.Controls;
using Gardalor.Analysis.TrackerNS;

namespace Gardalor.GUI
{
    public partial class AlertCommonControl : UserControl
    {
        /// <summary>
        /// Observable copy of chDef.Alerts bound to lbTours; each handler that changes it makes the
        /// same change to chDef.Alerts so that index i names the same alert in both lists.
        /// </summary>
        ObservableCollection<AlertSettings> tours = new ObservableCollection<AlertSettings>();

        #region Properies

        /// <summary>
        /// Same list object as chDef.Alerts, handed to the drawing control as the background alerts
        /// while _showAllZones is on.
        /// </summary>
        List<AlertSettings> _alerts = null;
        /// <summary>
        /// Alert currently shown in the editor; the zones toggle reloads it, and the max-size
        /// handler reads its MaxSize for clamping.
        /// </summary>
        AlertSettings _loadedAlert = null;
        AlertSettingsEditorInternal _activeSettingsEditor;
        /// <summary>
        /// Flipped by bShowZonesButton_Click; when true the channel's other alerts are passed to
        /// the drawing control as background.
        /// </summary>
        bool _showAllZones = false;

        ChannelSettings chDef;
        public ChannelSettings Channel
        {
            // Replaces the whole list: clears the copy and forgets the loaded alert before
            // refilling from the new channel, then refreshes the background. value and its Alerts
            // must be non-null, because both are dereferenced here.
            set 
            {
                chDef = value; 
                tours.Clear();
                _loadedAlert = null;

                foreach (AlertSettings alert in chDef.Alerts)
                {
                    tours.Add(alert); 
                }

                _alerts = chDef.Alerts;
                if (_activeSettingsEditor != null)
                {
                    // Nothing is excluded from the background here because no alert is loaded
                    // right after the reset.
                    if (_showAllZones)
                        _activeSettingsEditor.SetBackgroudChannelParams(_alerts, null);
                    else
                        _activeSettingsEditor.SetBackgroudChannelParams(null, null);
                }
            }
            get { return chDef; }
        }

        #endregion

        #region Ctor

        public AlertCommonControl()
        {
            InitializeComponent();

            lbTours.ItemsSource = tours;

            // The bindings sit on lbTours, so the commands are handled when lbTours or an element
            // inside it is the command target, as in the key handler below.
            lbTours.CommandBindings.Add(new CommandBinding(AlertTreeCommands.MoveUp, ToursMoveUp, CanMoveUp));
            lbTours.CommandBindings.Add(new CommandBinding(AlertTreeCommands.MoveDown, ToursMoveDown, CanMoveDown));
            lbTours.CommandBindings.Add(new CommandBinding(AlertTreeCommands.Rename, TourRename));
            lbTours.CommandBindings.Add(new CommandBinding(AlertTreeCommands.Delete, TourDelete));
            lbTours.CommandBindings.Add(new CommandBinding(AlertTreeCommands.NewLine, LineAdd, CanAddElement));
            lbTours.CommandBindings.Add(new CommandBinding(AlertTreeCommands.NewZone, ZoneAdd, CanAddElement));

            chDef = null;
            // Built after InitializeComponent because it takes the named XAML elements;
            // LoadParams(null) collapses the settings panel until an alert is selected.
            _activeSettingsEditor = new AlertSettingsEditorInternal(drawingControl, CbAlertType, CbDirection, StackPanelSettings);
            _activeSettingsEditor.LoadParams(null);
        }

        #endregion

        /// <summary>
        /// Ctrl+Up and Ctrl+Down run the move commands; arrow keys without Ctrl fall through to the
        /// list box's normal selection movement.
        /// </summary>
        private void EditableListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Просмотр с клавиатуры в списке заданий
            if (e.Key == Key.Up)
            {
                if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    AlertTreeCommands.MoveUp.Execute(null, lbTours);
                }
            }
            if (e.Key == Key.Down)
            {
                if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    AlertTreeCommands.MoveDown.Execute(null, lbTours);
                }
            }
        }

        private void SetCurrentServerItemInEditMode(bool EditMode)
        {
            // Finds the generated ListBoxItem for the selected index and searches it for an
            // EditableTextBlock; nothing changes if none is found or it is not editable.
            object obj = GUIcommon.FindChild(lbTours.ItemContainerGenerator.ContainerFromIndex(lbTours.SelectedIndex) as ListBoxItem, string.Empty, typeof(EditableTextBlock));
            if (obj is EditableTextBlock)
            {
                EditableTextBlock edit = obj as EditableTextBlock;
                if (edit.IsEditable)
                    edit.IsInEditMode = EditMode;
            }
        }

        private void TourRename(object sender, ExecutedRoutedEventArgs e)
        {
            SetCurrentServerItemInEditMode(true);
        }

        private void TourDelete(object sender, ExecutedRoutedEventArgs e)
        {
            bDelTour_Click(sender, e);
        }
        private void LineAdd(object sender, ExecutedRoutedEventArgs e)
        {
            bAddLine_Click(sender, e);
        }
        private void ZoneAdd(object sender, ExecutedRoutedEventArgs e)
        {
            bAddZone_Click(sender, e);
        }

        /// <summary>
        /// Swaps the selected alert with the one above it. For a selection at index 2,
        /// tours.Move(2, 1) runs, then chDef.Alerts removes index 2 and reinserts that alert at 1,
        /// so both lists end in the same order; the selection is then set back to the moved item.
        /// </summary>
        private void ToursMoveUp(object sender, ExecutedRoutedEventArgs e)
        {
            if (lbTours != null)
            {
                if (lbTours.Items.Count > 1 && lbTours.SelectedIndex > 0)
                {
                    int i = lbTours.SelectedIndex;
                    object obj = lbTours.SelectedItem;

                    tours.Move(i, i - 1);

                    // The element at i is the selected item, because both lists had the same order
                    // before the move.
                    chDef.Alerts.RemoveAt(i);
                    chDef.Alerts.Insert(i - 1, obj as AlertSettings);
                    lbTours.SelectedItem = obj;
                }
            }
        }

        /// <summary>
        /// Mirror of the move up: with 3 items and the selection at 1, the alert moves to index 2
        /// in both lists; an empty selection (-1) is rejected by the explicit &gt;= 0 test.
        /// </summary>
        private void ToursMoveDown(object sender, ExecutedRoutedEventArgs e)
        {
            if (lbTours != null)
            {
                if (lbTours.Items.Count > 1 && lbTours.SelectedIndex < lbTours.Items.Count - 1 && lbTours.SelectedIndex >= 0)
                {
                    int i = lbTours.SelectedIndex;
                    object obj = lbTours.SelectedItem;

                    tours.Move(i, i + 1);

                    chDef.Alerts.RemoveAt(i);
                    chDef.Alerts.Insert(i + 1, obj as AlertSettings);
                    lbTours.SelectedItem = obj;
                }
            }
        }

        private void CanAddElement(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Enabled only with at least two items and a selection below the top; no selection (-1)
        /// fails the &gt; 0 test.
        /// </summary>
        private void CanMoveUp(object sender, CanExecuteRoutedEventArgs e)
        {
            if (lbTours != null && lbTours.Items.Count > 1 && lbTours.SelectedIndex > 0)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        /// <summary>
        /// Enabled when the selection is not the last item; ToursMoveDown itself also requires a
        /// selection before it moves anything.
        /// </summary>
        private void CanMoveDown(object sender, CanExecuteRoutedEventArgs e)
        {
            if (lbTours != null && lbTours.Items.Count > 1 && lbTours.SelectedIndex < lbTours.Items.Count - 1)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        /// <summary>
        /// Removes the selected alert from both lists, then selects the first remaining item; when
        /// the list becomes empty, nothing is selected.
        /// </summary>
        private void bDelTour_Click(object sender, RoutedEventArgs e)
        {
            AlertSettings selected = lbTours.SelectedItem as AlertSettings;
            if (selected == null)
                return;
            tours.Remove(selected);
            chDef.Alerts.Remove(selected);

            if (lbTours.Items.Count == 0)
                return;
            lbTours.SelectedIndex = 0;
        }

        /// <summary>
        /// Appends the new alert at the end of both lists and selects it, which loads it into the
        /// editor through lbTours_SelectionChanged.
        /// </summary>
        void AddNewAlert(AlertType type)
        {
            AlertSettings newSettings = new AlertSettings(type);
            tours.Add(newSettings);
            chDef.Alerts.Add(newSettings);
            lbTours.SelectedIndex = lbTours.Items.Count - 1;
        }

        private void bAddLine_Click(object sender, RoutedEventArgs e)
        {
            AddNewAlert(AlertType.Line);
        }

        private void bAddZone_Click(object sender, RoutedEventArgs e)
        {
            AddNewAlert(AlertType.Zone);
        }

        /// <summary>
        /// Sets the background before loading the alert. With all zones shown, the full list goes
        /// to the drawing control with this alert as the one to exclude. Otherwise both arguments
        /// are null.
        /// </summary>
        void LoadSettings(AlertSettings alert)
        {
            if (_activeSettingsEditor == null)
                _activeSettingsEditor = new AlertSettingsEditorInternal(drawingControl, CbAlertType, CbDirection, StackPanelSettings);

            if (_showAllZones)
                _activeSettingsEditor.SetBackgroudChannelParams(_alerts, alert);
            else
                _activeSettingsEditor.SetBackgroudChannelParams(null, null);

            _activeSettingsEditor.LoadParams(alert);

            _loadedAlert = alert;
        }

        /// <summary>
        /// Binds one AlertSettings at a time to the type and direction combo boxes, the drawing
        /// control and the settings panel; it also owns the WriteableBitmap behind the drawing and
        /// the size dialog open at the moment.
        /// </summary>
        class AlertSettingsEditorInternal
        {
            AlertSettings _settings = null;

            /// <summary>
            /// Set only while a size dialog is open, so frames reach that dialog as well.
            /// </summary>
            SizeEditor _currentSizeEditor = null;

            DrawingControl drawingControl;
            ComboBox cbAlertType;
            ComboBox cbDirection;
            StackPanel stackPanelSettings;

            WriteableBitmap _wBmp = null;

            public AlertSettingsEditorInternal(DrawingControl drawingControl, ComboBox cbAlertType, ComboBox cbDirection, StackPanel stackPanelSettings)
            {
                this.drawingControl = drawingControl;
                this.cbAlertType = cbAlertType;
                this.cbDirection = cbDirection;
                this.stackPanelSettings = stackPanelSettings;
                // These initial type items are cleared by the first LoadParams call, which the
                // control's constructor makes straight after construction.
                cbAlertType.Items.Add(AlertType.Zone);
                cbAlertType.Items.Add(AlertType.Polygon);
                cbAlertType.SelectedItem = AlertType.Zone;

                foreach (var dir in Enum.GetValues(typeof(Direction)))
                    cbDirection.Items.Add(dir);
                cbDirection.SelectedItem = Direction.Right;

                LoadEmptyImage();
            }

            /// <summary>
            /// Clears the drawing control and the type list first, so a null alert leaves both
            /// empty and collapses the panel.
            /// </summary>
            public void LoadParams(AlertSettings settings)
            {
                drawingControl.UnloadSettings();
                cbAlertType.Items.Clear();
                if (settings == null)
                {
                    stackPanelSettings.Visibility = Visibility.Collapsed;
                    return;
                }
                stackPanelSettings.Visibility = Visibility.Visible;
                // Alerts whose type may change can switch only between Polygon and Zone; the
                // others are shown as a fixed Line with the combo box disabled.
                if (settings.IsAlertTypeMayBeChanged)
                {
                    foreach (AlertType alertType in Enum.GetValues(typeof(AlertType)))
                    {
                        if (alertType == AlertType.Polygon || alertType == AlertType.Zone)
                        {
                            cbAlertType.Items.Add(alertType);
                        }
                    }
                    cbAlertType.SelectedItem = settings.AlertType;
                }
                else
                {
                    cbAlertType.Items.Add(AlertType.Line);
                    cbAlertType.SelectedItem = AlertType.Line;

                }
                cbAlertType.IsEnabled = settings.IsAlertTypeMayBeChanged;

                drawingControl.LoadSettings(settings);

                // Detaches from the previous alert before attaching to the new one, so only the
                // current alert's Direction changes reach the drawing control.
                if (_settings != null)
                    _settings.PropertyChanged -= _settings_PropertyChanged;
                _settings = settings;
                _settings.PropertyChanged += _settings_PropertyChanged;

                // Keeps the existing bitmap, and so the last frame, unless no non-empty bitmap
                // exists yet.
                LoadEmptyImage();
            }

            /// <summary>
            /// Creates a 480x360 Bgr24 placeholder only when there is no bitmap or it has zero
            /// width or height.
            /// </summary>
            private void LoadEmptyImage()
            {
                if (_wBmp != null && _wBmp.Width != 0 && _wBmp.Height != 0)
                    return;

                _wBmp = new WriteableBitmap(480, 360, 96, 96, PixelFormats.Bgr24, null);
                drawingControl.image.Source = _wBmp;
                drawingControl.image.StretchDirection = StretchDirection.Both;
                drawingControl.image.Stretch = System.Windows.Media.Stretch.Fill;

                drawingControl.renderCanvas.Width = 480;
                // Canvas width is fixed at 480 and the height scales the image's Width by 360/480;
                // an image width of 480 gives 360.
                drawingControl.renderCanvas.Height = drawingControl.image.Width / 480 * 360;
            }

            /// <summary>
            /// Only Direction changes are pushed to the drawing control; other property changes are
            /// ignored here.
            /// </summary>
            void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "Direction")
                {
                    drawingControl.SetShapeDirection(_settings.Direction);
                }
            }

            #region Video

            /// <summary>
            /// Reuses the bitmap while the frame size is unchanged and recreates it otherwise, then
            /// copies the frame into it and passes the frame on to an open size dialog.
            /// </summary>
            public void OnNewFrameCame(int width, int height, int offset, int stride, byte[] pixels, int bpp)
            {
                if (_wBmp == null || _wBmp.Width != width || _wBmp.Height != height)
                {
                    _wBmp = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr24, null);
                    drawingControl.image.Source = _wBmp;
                    drawingControl.image.StretchDirection = StretchDirection.Both;
                    drawingControl.image.Stretch = System.Windows.Media.Stretch.Fill;

                    drawingControl.renderCanvas.Width = 480;
                    // The height keeps the frame's aspect ratio: an image width of 480 with a
                    // 640x480 frame gives 480 / 640 * 480 = 360, as double arithmetic.
                    drawingControl.renderCanvas.Height = drawingControl.image.Width / width * height;
                }

                // Writes the full frame rectangle from pixels, using the caller's stride and
                // starting offset into the array.
                _wBmp.WritePixels(new System.Windows.Int32Rect(0, 0, width, height), pixels, stride, offset);

                if (_currentSizeEditor != null)
                    _currentSizeEditor.OnNewFrameCame(width, height, offset, stride, pixels, bpp);
            }

            #endregion

            /// <summary>
            /// Opens a modal SizeEditor on the current MinSize. ShowDialog blocks, so
            /// _currentSizeEditor receives frames only while the dialog is open. MinSize is written
            /// back only when the dialog returns true; false or null leaves it unchanged.
            /// </summary>
            public void bSetupIxObjMinSize_Click(object sender, RoutedEventArgs e)
            {
                SizeEditor curSettingsEditor = new SizeEditor();
                curSettingsEditor.Zone = _settings.MinSize;
                this._currentSizeEditor = curSettingsEditor;
                bool? result = curSettingsEditor.ShowDialog();
                if (result ?? false)
                    _settings.MinSize = curSettingsEditor.Zone;
                this._currentSizeEditor = null;
            }
            /// <summary>
            /// Same flow as the minimum-size dialog, applied to MaxSize.
            /// </summary>
            public void bSetupIxObjMaxSize_Click(object sender, RoutedEventArgs e)

            {
                SizeEditor curSettingsEditor = new SizeEditor();
                curSettingsEditor.Zone = _settings.MaxSize;
                this._currentSizeEditor = curSettingsEditor;
                bool? result = curSettingsEditor.ShowDialog();
                if (result ?? false)
                    _settings.MaxSize = curSettingsEditor.Zone;
                this._currentSizeEditor = null;
            }

            public void SetBackgroudChannelParams(List<AlertSettings> settings, AlertSettings excludeAlert)
            {
                drawingControl.SetNewBackgroundAlertList(settings, excludeAlert);
            }
        }

        /// <summary>
        /// When nothing is added, clears DataContext and the loaded alert and collapses the editor;
        /// otherwise the first added item becomes the binding source and is loaded.
        /// </summary>
        private void lbTours_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems == null || e.AddedItems.Count == 0)
            {
                this.DataContext = null;
                _loadedAlert = null;
                if (_activeSettingsEditor != null)
                    _activeSettingsEditor.LoadParams(null);
                return;
            }
            AlertSettings settings = (AlertSettings)e.AddedItems[0];
            this.DataContext = settings;
            LoadSettings(settings);
        }

        /// <summary>
        /// Entry point for video frames from outside the control; frames go on to the nested
        /// editor.
        /// </summary>
        public void OnNewFrameCame(int width, int height, int offset, int stride, byte[] pixels, int bpp)
        {
            if (_activeSettingsEditor != null)
                _activeSettingsEditor.OnNewFrameCame(width, height, offset, stride, pixels, bpp);
        }

        /// <summary>
        /// Flips the toggle and reloads the same alert so the background list is rebuilt; with no
        /// loaded alert, the reload collapses the editor.
        /// </summary>
        private void bShowZonesButton_Click(object sender, RoutedEventArgs e)
        {
            _showAllZones = !_showAllZones;
            if (_activeSettingsEditor != null)
                LoadSettings(_loadedAlert);
        }

        private void bSetupIxObjMinSize_Click(object sender, RoutedEventArgs e)
        {
            if (_activeSettingsEditor != null)
                _activeSettingsEditor.bSetupIxObjMinSize_Click(sender, e);
        }

        /// <summary>
        /// After the dialog, pulls the minimum sliders down to the new maximum: a minimum width of
        /// 50 against a new MaxSize width of 40 sets the slider to 40. This reads
        /// _loadedAlert.MaxSize.
        /// </summary>
        private void bSetupIxObjMaxSize_Click(object sender, RoutedEventArgs e)
        {
            if (_activeSettingsEditor != null)
            {
                _activeSettingsEditor.bSetupIxObjMaxSize_Click(sender, e);
                if (slMinIxObjWidth.Value > _loadedAlert.MaxSize.Width)
                    slMinIxObjWidth.Value = _loadedAlert.MaxSize.Width;
                if (slMinIxObjHeight.Value > _loadedAlert.MaxSize.Height)
                    slMinIxObjHeight.Value = _loadedAlert.MaxSize.Height;
            }
        }
    }
    
}
