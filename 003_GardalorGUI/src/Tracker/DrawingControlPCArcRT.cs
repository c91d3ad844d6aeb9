using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using Gardalor.Analysis.TrackerNS;

namespace Gardalor.GUI.Tracker
{
    /// <summary>
    /// People-counting editor over live or archive video: the first alert of a channel's settings
    /// is shown as a directional counting line and a centred rectangle of the object size, as in
    /// <see cref="DrawingControlPC"/>, over the channel's video.
    /// </summary>
    public class DrawingControlPCArcRT : DrawingControlArcRT
    {
        private DrawingLine _line;
        private DrawingRectangle _zone;
        private ChannelSettings _settings;
        private bool _needTracks;

        public bool NeedTracks { get { return _needTracks; } }

        public void LoadSettings(Guid channelId, ChannelSettings settings)
        {
            _settings = settings;
            UnloadSettings();

            var alert = settings.Alerts[0];
            AlrSettings = alert;
            alert.Direction = alert.Direction_PeopleCounting;
            _needTracks = alert.UseOpticalFlow == false;
            _line = new DrawingLine(renderCanvas, alert, false, false);
            _line.IsNeedProcessDirectionInternal = true;
            alert.PropertyChanged += AlertPropertyChanged;
            _line.Points = alert.Points;
            _line.ShapeChanged += OnLineChanged;

            double left = (1 - alert.ObjWidth_PC) / 2;
            double top = (1 - alert.ObjHeight_PC) / 2;
            _zone = new DrawingRectangle(renderCanvas, false);
            _zone.SetInicRect(new RectangleF((float)left, (float)top, (float)alert.ObjWidth_PC, (float)alert.ObjHeight_PC));
            _zone.ShapeChanged += OnZoneChanged;

            if (channelId != Guid.Empty)
            {
                RtViewer.Play(channelId);
                ArchiveVideoViewer.SwitchToChannel(channelId);
            }
        }

        public override void UnloadSettings()
        {
            base.UnloadSettings();
            if (_line != null)
            {
                _line.ShapeChanged -= OnLineChanged;
                _line.GetSettings().PropertyChanged -= AlertPropertyChanged;
                _line.Unload();
                _line = null;
            }
            if (_zone != null)
            {
                _zone.ShapeChanged -= OnZoneChanged;
                _zone.Unload();
                _zone = null;
            }
        }

        private void AlertPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var alert = (AlertSettings)sender;
            _needTracks = alert.UseOpticalFlow == false;
            if (_line != null)
                _line.SetDirection(alert.IsFirstDirectionEnter_PeopleCounting ? Direction.Entrance : Direction.Exit, alert.PCVariant);
        }

        private void OnLineChanged(object sender, EventArgs e)
        {
            if (_line.Points == null || _line.Points.Count != 2)
                return;
            var alert = _settings.Alerts[0];
            alert.Points = _line.Points;
        }

        private void OnZoneChanged(object sender, EventArgs e)
        {
            if (_zone.Points == null || _zone.Points.Count != 5 || renderCanvas.ActualWidth <= 0 || renderCanvas.ActualHeight <= 0)
                return;
            RectangleF rect = _zone.GetRect();
            AlertSettings alert = _settings.Alerts[0];
            alert.ObjWidth_PC = rect.Width / renderCanvas.ActualWidth;
            alert.ObjHeight_PC = rect.Height / renderCanvas.ActualHeight;
        }

        /// <summary>
        /// Shows the object size the counter suggests (fractions of the frame) centred on the
        /// picture.
        /// </summary>
        public void ShowObjRectRecommended(System.Windows.Size clusterSize)
        {
            double width = clusterSize.Width * renderCanvas.ActualWidth;
            double height = clusterSize.Height * renderCanvas.ActualHeight;
            objRectRecommended.Width = width;
            objRectRecommended.Height = height;
            spObjRectRecommended.Margin = new Thickness((renderCanvas.ActualWidth - width) / 2, (renderCanvas.ActualHeight - height) / 2, 0, 0);
            spObjRectRecommended.Visibility = Visibility.Visible;
        }

        public void HideObjRectRecommended()
        {
            spObjRectRecommended.Visibility = Visibility.Collapsed;
        }
    }
}
