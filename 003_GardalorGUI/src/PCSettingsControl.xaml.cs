/*
 * A WPF panel for editing one channel's people-counting settings and for previewing counting
 * output over the channel image. SetSettings passes the channel and general settings to a private
 * AlertSettingsHelper, which makes sure there is exactly one alert entry; that entry then becomes
 * the DataContext for the bound controls. The public frame, recognition, cluster and count methods
 * simply forward to the helper. The helper owns a transparent WriteableBitmap shown in the drawing
 * control, clears it on each frame, draws trajectories onto it through GDI+, and adds counts onto
 * the drawing control's totals. Selection and click handlers write the chosen counting method,
 * reset period, direction and save folder straight back into the held settings objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interactivity;
using GUISDK;
using System.Windows.Input;
using System.Windows.Threading;
using Localization;
using System.IO;
using System.Linq;
using Gardalor.Analysis;
using Gardalor.Analysis.TrackerNS;
using Gardalor.GUI.Tracker;
using Microsoft.Win32;

namespace Gardalor.GUI
{
    /// <summary>
    /// Логика взаимодействия для PCSettingsControl.xaml
    /// </summary>
    public partial class PCSettingsControl : UserControl
    {
        /// <summary>
        /// The handlers below write the user's choices directly into the first alert of this
        /// object.
        /// </summary>
        public Gardalor.Analysis.TrackerNS.ChannelSettings Settings { get; private set; }
        public Gardalor.Analysis.TrackerNS.GeneralSettings GenSettings { get; private set; }
        private readonly AlertSettingsHelper _settingsHelper;

        //VideoAnlast для анализа видеопотока с обновлением настроек
        VideoAnalyst _ofpcAnalyst;
        //Нужно ли предупреждать об изменении метода подсчета на оптический поток
        bool _showMethodChangingWarning = false;

        /// <summary>
        /// LoadParams must run before DataContext is set, because it replaces a null or multi-entry
        /// Alerts list with one new people-counting alert, which makes Alerts[0] valid. GenSettings
        /// is assigned before ShowPeriod, so the CbPeriod selection handler that ShowPeriod may
        /// trigger has an object to write to.
        /// </summary>
        public void SetSettings(Guid channelId, ChannelSettings chSet, Gardalor.Analysis.TrackerNS.GeneralSettings genSet)
        {
            Settings = chSet;
            if (_settingsHelper != null)
            {
                _settingsHelper.LoadParams(channelId, Settings);
                DataContext = Settings.Alerts[0];
            }

            GenSettings = genSet;
            if (_settingsHelper != null)
            {
                _settingsHelper.LoadGeneralParams(GenSettings);
                DateTimeSelector1.DateTimeLocal = GenSettings.ZeroCountingTime;

                ShowPeriod(GenSettings.CountingPeriod);
            }
        }

        /// <summary>
        /// Starts true. StopOnFrame flips it and swaps the button caption between the play and stop
        /// strings.
        /// </summary>
        private bool _renewFrames = true;
        /// <summary>
        /// Элемент отображения настроек алгоритма зоны событий
        /// </summary>
        public PCSettingsControl()
        {
            InitializeComponent();

            _settingsHelper = new AlertSettingsHelper(drawingControl, cbOFSensitivity, CbCountingMethod, CbShowSuggestedSize, CbShowTrajectories);
            // With null settings, LoadParams only clears the drawing control and returns, so the
            // view starts empty until SetSettings supplies real settings.
            _settingsHelper.LoadParams(Guid.Empty, null);

            //заполняем comboboxы
            if (File.Exists("CountingNew"))
                cbSplitBlobs.Visibility = Visibility.Visible;
            {
            	// The File.Exists check above governs only the visibility assignment. This braced
            	// block runs on every construction, listing every PeopleCountingVariant and
            	// preselecting STANDART.
            	cbCountingVariant.ItemsSource = Enum.GetValues(typeof (PeopleCountingVariant)).Cast<PeopleCountingVariant>().ToList();
                cbCountingVariant.SelectedItem = PeopleCountingVariant.STANDART;
			}

            // One list feeds both combo boxes. They differ only in their default selection: Minute
            // for the save period and Hour for the unload frequency.
            List<PeopleCountingReportPeriodDuration> reportPeriods = Enum.GetValues (typeof (PeopleCountingReportPeriodDuration)).Cast<PeopleCountingReportPeriodDuration>().ToList ();

            CbSavePcDataPeriod.ItemsSource = reportPeriods;
            CbSavePcDataPeriod.SelectedItem = PeopleCountingReportPeriodDuration.Minute;

            CbSavePcDataUnloadFrequency.ItemsSource = reportPeriods;
            CbSavePcDataUnloadFrequency.SelectedItem = PeopleCountingReportPeriodDuration.Hour;

            // Names are added in Enum.GetValues order, and ShowPeriod and
            // CbPeriod_OnSelectionChanged treat each item's index as its CntResetPeriodType value.
            // This holds only while the enum's values run 0, 1, 2 and so on without gaps.
            foreach (var item in Enum.GetValues(typeof(CntResetPeriodType)))
            {
                CntResetPeriodType nType = (CntResetPeriodType)item;
                CntResetPeriod cp = new CntResetPeriod(nType);
                CbPeriod.Items.Add(cp.Name);
            }
        }

        /// <summary>
        /// Casts the period type to an int and uses it as the index, so a type with value 2 selects
        /// the third name. If the index changes, CbPeriod_OnSelectionChanged fires and stores a
        /// fresh CntResetPeriod of that type.
        /// </summary>
        public void ShowPeriod(CntResetPeriod period)
        {
            int periodTypeIndex = (int)period.RPType;
            CbPeriod.SelectedIndex = periodTypeIndex;
        }

        /// <summary>
        /// The helper clears its overlay bitmap on each call, so trajectories drawn afterwards for
        /// this frame start on a blank layer.
        /// </summary>
        public void OnNewFrameCame (int width, int height, int offset, int stride, byte[] pixels, int bpp)
        {
            if (_settingsHelper != null)
            {
                _settingsHelper.OnNewFrameCame(width, height, offset, stride, pixels, bpp);
            }
        }

        public void DrawRecogRes (RecogResult res)
        {
            if (_settingsHelper != null)
            {
                _settingsHelper.DrawRecogRes(res);
            }
        }

        public void DrawClusterRes(System.Windows.Size clusterSize)
        {
            if (_settingsHelper != null)
            {
                _settingsHelper.DrawClusterRes(clusterSize);
            }
        }

        public void ResetCounters()
        {
            if (_settingsHelper != null)
                _settingsHelper.ResetCounters();
        }

        /// <summary>
        /// Counts are added onto the drawing control's running totals rather than replacing them.
        /// </summary>
        public void DrawCountRes(int inCount, int outCount)
        {
            if (_settingsHelper != null)
            {
                _settingsHelper.DrawCountRes(inCount, outCount);
            }
        }


        /// <summary>
        /// The flag starts false, so any method change before this call switches to optical flow
        /// without the confirmation prompt.
        /// </summary>
        public void EnableMethodChangedEvent ()
        {
            _showMethodChangingWarning = true;
        }


        #region Methods for the test video

        /// <summary>
        /// Alternates between StopShow and ContinueShow depending on _renewFrames, so each click
        /// flips the flag and the button caption.
        /// </summary>
        private void StopOnFrame (object sender, RoutedEventArgs e)
        {
            if (_renewFrames)
            {
                StopShow();
            }
            else
            {
                ContinueShow();
            }
        }

        private void StopShow()
        {
            _renewFrames = false;
            StopOnFrameButton.Content = Strings.Plugins.CrowdCounter.ConfPlayFrame;
        }

        private void ContinueShow ()
        {
            _renewFrames = true;
            StopOnFrameButton.Content = Strings.Plugins.CrowdCounter.ConfStopFrame;
        }

        #endregion


       

       

        /// <summary>
        /// Tracking and optical flow show separate option sets. Tracking exposes the trajectory
        /// checkbox; optical flow shows the sensitivity group and the suggested-size checkbox.
        /// </summary>
        private void SetViewToTracking()
        {
            GbOpticalFlowSettings.Visibility = Visibility.Collapsed;
            CbShowSuggestedSize.Visibility = Visibility.Collapsed;
            CbShowTrajectories.Visibility = Visibility.Visible;
        }

        private void SetViewToOpticalFlow()
        {
            GbOpticalFlowSettings.Visibility = Visibility.Visible;
            CbShowSuggestedSize.Visibility = Visibility.Visible;
            CbShowTrajectories.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Stores the chosen folder in the AlertSettings held in DataContext, which SetSettings
        /// makes Settings.Alerts[0]. Cancelling the dialog leaves the path unchanged.
        /// </summary>
        private void SavePCDataChooseDir_OnClick (object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog. ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ((AlertSettings) DataContext).PathToSavedPCData =
                    folderBrowserDialog.SelectedPath;
            }
           
        }

        /// <summary>
        /// Needs GenSettings to be set. The cast from index to enum relies on the item order built
        /// in the constructor.
        /// </summary>
        private void CbPeriod_OnSelectionChanged (object sender, SelectionChangedEventArgs e)
        {
            GenSettings.CountingPeriod = new CntResetPeriod ((CntResetPeriodType)CbPeriod.SelectedIndex);
        }

        /// <summary>
        /// Flips which of the two directions counts as entering.
        /// </summary>
        private void BtChangeDirection_OnClick (object sender, RoutedEventArgs e)
        {
            Settings.Alerts[0].IsFirstDirectionEnter_PeopleCounting =
                !Settings.Alerts[0].IsFirstDirectionEnter_PeopleCounting;
        }

        /// <summary>
        /// The branch follows the alert's stored PCMethod, not the combo's item. If the warning is
        /// enabled and the user does not answer Yes, the handler is detached while Tracking is
        /// reselected, so that programmatic change does not re-enter this method and prompt again;
        /// the handler is then reattached and the tracking view restored.
        /// </summary>
        private void CbCountingMethod_OnSelectionChanged (object sender, SelectionChangedEventArgs e)
        {
            if (Settings.Alerts[0].PCMethod == PeopleCountingMethod.OpticalFlow)
            {
                if (_showMethodChangingWarning &&
                    McMessageBox.Show ((Visual) this,
                        Localization.Strings.GUI.Tracker.SettingsChannelControlPC.SwitchingToOpticalFlow,
                        Strings.GUI.Tracker.DialogWindow.Warning, McMessageBoxButton.YesNo,
                        MessageBoxType.Question) != MessageBoxResult.Yes)
                {
                    //отменяем метод подсчета, показываем старые настройки
                    this.CbCountingMethod.SelectionChanged -= CbCountingMethod_OnSelectionChanged;
                    CbCountingMethod.SelectedItem = PeopleCountingMethod.Tracking;
                    this.CbCountingMethod.SelectionChanged += CbCountingMethod_OnSelectionChanged;
                    SetViewToTracking ();
                    return;
                }
                Settings.Alerts[0].PCMethod = PeopleCountingMethod.OpticalFlow;
                SetViewToOpticalFlow ();
            }
            else
            {
                Settings.Alerts[0].PCMethod = PeopleCountingMethod.Tracking;
                SetViewToTracking ();
            }
            
        }


        private void CbCountingVariant_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Adding zero to both counters changes no totals but makes the drawing control redraw
            // its count display after the variant changes.
            _settingsHelper.DrawCountRes(0,0);
        }

        #region Скрытие дополнительных настроек на расширение окна

        /// <summary>
        /// Each click flips the misc settings group between visible and collapsed, keeping the
        /// caption and the two arrow icons in step with that state.
        /// </summary>
        private void GroupBoxToggleMiscSettings_OnMouseLeftButtonUp (object sender, MouseButtonEventArgs e)
        {
            if (GroupBoxMiscSettings.Visibility == Visibility.Collapsed)
            {
                LabelShowMiscSettings.Content = Strings.GUI.Tracker.PCSettingsControl.HideMiscSettings;
                ExpanderArrow.Visibility = Visibility.Visible;
                CollapsedArrow.Visibility = Visibility.Collapsed;
                GroupBoxMiscSettings.Visibility = Visibility.Visible;
            }
            else
            {
                LabelShowMiscSettings.Content = Strings.GUI.Tracker.PCSettingsControl.ShowMiscSettings;
                ExpanderArrow.Visibility = Visibility.Collapsed;
                CollapsedArrow.Visibility = Visibility.Visible;
                GroupBoxMiscSettings.Visibility = Visibility.Collapsed;
            }
           
        }

        #endregion

        /// <summary>
        /// Owns the overlay bitmap shown in the drawing control's image and fills the
        /// counting-method and sensitivity combo boxes. The two checkboxes it keeps decide whether
        /// trajectories and the suggested object size are drawn.
        /// </summary>
        private class AlertSettingsHelper
        {
            readonly DrawingControlPCArcRT _drawingControl;
            WriteableBitmap _wBmp;
            private Graphics _graphics;
            private readonly CheckBox _cbShowRecommendedSize;
            private readonly CheckBox _cbShowTraj;


            /// <summary>
            /// Overlay size in pixels. Width is fixed at 480, and height comes from the viewer's
            /// MinHeight, or 270 without a drawing control. OnNewFrameCame may later replace the
            /// height with the viewer's actual height.
            /// </summary>
            private int PicWidth;
            private int PicHeight;
            private const int MaxBlobsCountInTrack = 1000; //чтобы число блобов в треке не нарастало до бесконечности

            public AlertSettingsHelper(DrawingControlPCArcRT drawingControl, ComboBox cbOFSensitivity, ComboBox cbCountingMethod, CheckBox cbShowRecommendedSize, CheckBox cbShowTraj)
            {
                _drawingControl = drawingControl;
                _cbShowRecommendedSize = cbShowRecommendedSize;
                _cbShowTraj = cbShowTraj;

                // Items are boxed enum values, so setting SelectedItem to
                // PeopleCountingMethod.Tracking in the outer handler matches the entry added here.
                cbCountingMethod.Items.Clear();
                cbCountingMethod.Items.Add(PeopleCountingMethod.Tracking);
                cbCountingMethod.Items.Add(PeopleCountingMethod.OpticalFlow);


                cbOFSensitivity.Items.Clear();
                cbOFSensitivity.Items.Add(OpticalFlowSensitivity.TotalControl);
                cbOFSensitivity.Items.Add(OpticalFlowSensitivity.High);
                cbOFSensitivity.Items.Add(OpticalFlowSensitivity.Medium);
                cbOFSensitivity.Items.Add(OpticalFlowSensitivity.Low);
                cbOFSensitivity.Items.Add(OpticalFlowSensitivity.Experimental);

                PicWidth = 480;
                PicHeight = _drawingControl == null ? 270 : (int)_drawingControl.RtViewer.MinHeight;

                LoadEmptyImage();
            }

            /// <summary>
            /// Always clears the drawing control first, so null settings leave it empty. Otherwise,
            /// an Alerts list that is null or does not hold exactly one entry is replaced by a
            /// single new PeopleCounting alert, dropping any existing entries; the settings are
            /// then loaded and the overlay is reset.
            /// </summary>
            public void LoadParams(Guid channelId, ChannelSettings settings)
            {
                _drawingControl.SetNewBackgroundAlertList(null, null);
                _drawingControl.UnloadSettings();
                if (settings == null)
                    return;
                if (settings.Alerts == null || settings.Alerts.Count != 1)
                {
                    List<AlertSettings> alerts = new List<AlertSettings>();
                    alerts.Add(new AlertSettings (AlertType.PeopleCounting));
                    settings.Alerts = alerts;
                }

                _drawingControl.LoadSettings(channelId, settings);
                LoadEmptyImage();
            }

            public void LoadGeneralParams (Gardalor.Analysis.TrackerNS.GeneralSettings genSettings)
            {
            }

            /// <summary>
            /// Returns early only when a bitmap exists with zero width and height; otherwise it
            /// builds a new blank overlay and sizes the render canvas to match. Zero-filled Bgra32
            /// bytes are fully transparent. For example, 480 by 270 needs 518,400 bytes at a stride
            /// of 1,920.
            /// </summary>
            private void LoadEmptyImage()
            {
                if (_wBmp != null && _wBmp.Width < double.Epsilon && _wBmp.Height < double.Epsilon)
                {
                    return;
                }

                byte[] newImages = new byte[PicWidth * PicHeight * 4]; //RGBA
                _wBmp = new WriteableBitmap(PicWidth, PicHeight, 96.0, 96.0, PixelFormats.Bgra32, null);
                _wBmp.WritePixels(new Int32Rect(0, 0, _wBmp.PixelWidth, _wBmp.PixelHeight), newImages, PicWidth * 4, 0);
                _drawingControl.image.StretchDirection = StretchDirection.Both;
                _drawingControl.image.Stretch = Stretch.Fill;
                _drawingControl.image.Source = _wBmp;
                _drawingControl.renderCanvas.Width = PicWidth;
                _drawingControl.renderCanvas.Height = PicHeight;
            }

            public void OnNewFrameCame (int width, int height, int offset, int stride, byte[] pixels, int bpp)
            {
                // At 96 DPI a WriteableBitmap's Width and Height equal its pixel size, so this
                // compares the overlay with the incoming frame size. On a mismatch, a new PicWidth
                // by PicHeight overlay is made, using the viewer's current height when it is
                // positive. Every call then writes zeros over the whole overlay, erasing what was
                // drawn before.
                if (_wBmp == null || Math.Abs (_wBmp.Width - width) > Double.Epsilon || Math.Abs (_wBmp.Height - height) > Double.Epsilon)
                {
                    if (_drawingControl?.RtViewer.Height > 0)
                    {
                        PicHeight = (int) _drawingControl.RtViewer.Height;
                    }
                    _wBmp = new WriteableBitmap(PicWidth, PicHeight, 96.0, 96.0, PixelFormats.Bgra32, null);
                    _drawingControl.image.StretchDirection = StretchDirection.Both;
                    _drawingControl.image.Stretch = Stretch.Fill;
                    _drawingControl.image.Source = _wBmp;
                }
                byte[] newImages = new byte[PicWidth*PicHeight * 4];//RGBA
                _wBmp.WritePixels (new Int32Rect (0, 0, PicWidth, PicHeight), newImages, PicWidth * 4, 0);
            }

            /// <summary>
            /// Maps the blob's library coordinates to overlay scale through EventAlertCrdConvertor,
            /// using the overlay width for X and the height for Y.
            /// </summary>
            private static System.Drawing.PointF GetNormPoint(BlobEx blob, double width, double height)
            {
                return new System.Drawing.PointF
                {
                    X = (float)EventAlertCrdConvertor.ConvertLibToIfaceCrd(blob.Blob.x, width),
                    Y = (float)EventAlertCrdConvertor.ConvertLibToIfaceCrd(blob.Blob.y, height)
                };
            }

            /// <summary>
            /// The optional second pen draws over the same segment. With DrawTrack's shifted dash
            /// pattern, it fills the gaps left by the first pen.
            /// </summary>
            private void DrawLine(BlobEx b1, BlobEx b2, double width, double height, System.Drawing.Pen pen1, System.Drawing.Pen pen2)
            {
                System.Drawing.PointF p1 = GetNormPoint(b1, width, height);
                System.Drawing.PointF p2 = GetNormPoint(b2, width, height);
                _graphics.DrawLine(pen1, p1, p2);
                if (pen2 != null)
                {
                    _graphics.DrawLine(pen2, p1, p2);
                }
            }

            /// <summary>
            /// Lost tracks (bold true) are drawn as a solid red 5-pixel line. Others become a
            /// 3-pixel line alternating red and beige: both pens share one dash pattern, measured
            /// in pen widths, and the beige pen is offset by one dash.
            /// </summary>
            private void DrawTrack(List<BlobEx> blobs, bool bold)
            {
                if (_wBmp == null)
                {
                    return;
                }
                System.Drawing.Brush brush1;
                System.Drawing.Brush brush2;
                int width;
                if (bold)
                {
                    brush1 = System.Drawing.Brushes.Red;
                    brush2 = null;
                    width = 5;
                }
                else
                {
                    brush1 = System.Drawing.Brushes.Red;
                    brush2 = System.Drawing.Brushes.Beige;
                    width = 3;
                }
                System.Drawing.Pen pen1;
                System.Drawing.Pen pen2;
                if (brush2 != null)
                {
                    float[] dashValues = new float[] {2, 2, 2, 2 };
                    pen1 = new System.Drawing.Pen(brush1, width) { DashPattern = dashValues };
                    pen2 = new System.Drawing.Pen(brush2, width) { DashPattern = dashValues, DashOffset = 2 };
                }
                else
                {
                    pen1 = new System.Drawing.Pen(brush1, width);
                    pen2 = null;
                }

                double width1 = _wBmp.Width;
                double height = _wBmp.Height;

                // The back buffer is locked and wrapped in a GDI+ bitmap with the same stride.
                // Format32bppArgb has the same byte order as Bgra32, so the strokes land directly
                // in the WPF bitmap.
                _wBmp.Lock();
                System.Drawing.Bitmap picture = new System.Drawing.Bitmap(_wBmp.PixelWidth,
                    _wBmp.PixelHeight, _wBmp.BackBufferStride,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb,
                    _wBmp.BackBuffer);
                _graphics = System.Drawing.Graphics.FromImage(picture);
                try
                {
                    // Segments run from the newest blob backwards and cover at most
                    // MaxBlobsCountInTrack blobs. With 1,500 blobs, firstINdex is 500 and i runs
                    // from 1,498 down to 500, giving 999 segments. DrawRecogRes only passes lists
                    // of two or more blobs.
                    BlobEx prev = blobs[blobs.Count - 1];
                    int firstINdex = Math.Max(0, blobs.Count - MaxBlobsCountInTrack);
                    for (int i = blobs.Count - 2; i >= firstINdex; i--)
                    {
                        BlobEx b = blobs[i];
                        DrawLine(prev, b, width1, height, pen1, pen2);
                        prev = b;
                    }
                }
                finally
                {
                    // This cleanup runs even if drawing throws. The whole bitmap is marked dirty
                    // before Unlock so WPF re-renders the new strokes.
                    _graphics.Dispose();
                    _graphics = null;
                    picture.Dispose();
                    pen1.Dispose();
                    pen2?.Dispose();
                    _wBmp.AddDirtyRect(new Int32Rect(0, 0, (int)width1, (int)height));
                    _wBmp.Unlock();
                }
            }

            internal void DrawRecogRes(RecogResult res)
            {
                // Draws nothing unless a result exists, the drawing control needs tracks and the
                // trajectory checkbox is checked.
                if (res == null || !_drawingControl.NeedTracks || _cbShowTraj.IsChecked != true)
                {
                    return;
                }
                ArrayList groups = res.Groups;
                if (groups == null)
                {
                    return;
                }

                foreach (GroupDescriptionEx gr in groups)
                {
                    List<BlobEx> recZones = gr.AllObjects;
                    // A group needs at least two blobs to form a segment; shorter ones are
                    // skipped.
                    if (recZones != null && recZones.Count > 1)
                        DrawTrack(recZones, gr.IsLost);
                }
            }

            internal void DrawClusterRes(System.Windows.Size clusterSize)
            {
                // The recommended object rectangle is shown only when the archive radio button is
                // not checked, tracks are not needed and the suggested-size checkbox is checked.
                // Any other combination hides it.
                if (_drawingControl.RadioButtonArchive.IsChecked != true && !_drawingControl.NeedTracks &&
                    _cbShowRecommendedSize.IsChecked == true)
                {
                    _drawingControl.ShowObjRectRecommended(clusterSize);
                }
                else
                {
                    _drawingControl.HideObjRectRecommended();
                }
            }

            internal void DrawCountRes(int inCount, int outCount)
            {
                // Increments rather than sets the totals, so a call with 0 and 0 only refreshes
                // the display.
                _drawingControl.InCount += inCount;
                _drawingControl.OutCount += outCount;
                _drawingControl.ShowCount();
            }

            internal void ResetCounters()
            {
                // Zeroes both totals but redraws them only when the drawing control does not need
                // tracks.
                _drawingControl.InCount = 0;
                _drawingControl.OutCount = 0;
                if (!_drawingControl.NeedTracks)
                    _drawingControl.ShowCount();

            }
        }

        
    }
}
