/*
 * Specialises DrawingControl for people counting by editing the first alert of a ChannelSettings.
 * That alert is shown as a directional counting line plus a centred rectangle that sets the object
 * size. Line edits write the points and the entry direction back into the alert, and rectangle
 * edits write the object width and height as fractions of the canvas size. Any property change on
 * the alert re-applies the line direction and updates NeedTracks. Alerts must hold at least one
 * element before LoadSettings is called.
 */
using System;
using System.Drawing;
using System.Windows;
using Gardalor.Analysis.TrackerNS;

namespace Gardalor.GUI
{
    public class DrawingControlPC : DrawingControl
    {
        #region fields

        private DrawingLine _line;
        private DrawingRectangle _zone;
        private ChannelSettings _settings;
        private AlertSettings _subscribedAlert;
        /// <summary>
        /// Set on each alert property change to whether optical flow is off; it stays false until
        /// the first change.
        /// </summary>
        private bool _needTracks;

        #endregion

        public DrawingControlPC()
        {
            InitializeComponent();
        }

        public bool NeedTracks { get { return _needTracks; } }

        public void LoadSettings(ChannelSettings settings)
        {
            _settings = settings;

            // Removes the line and rectangle of an earlier load before new ones are created.
            UnloadSettings();

            // create line
            var alertTmp = settings.Alerts[0];
            // The people-counting direction is copied into Direction so the new line starts with
            // it.
            alertTmp.Direction = alertTmp.Direction_PeopleCounting;
            _line = new DrawingLine(renderCanvas, alertTmp, false, false);
            _line.IsNeedProcessDirectionInternal = true;
            alertTmp.PropertyChanged += settingsTmp_PropertyChanged;
            _subscribedAlert = alertTmp;
            var pts1 = alertTmp.Points;
            _line.Points = pts1;
            _line.ShapeChanged += OnLineChanged;

            // Offsets that centre the rectangle: an object width of 0.2 gives a left edge of (1 -
            // 0.2) / 2 = 0.4, so the rectangle spans 0.4 to 0.6.
            double width = (1 - alertTmp.ObjWidth_PC) / 2;
            double height = (1 - alertTmp.ObjHeight_PC) / 2;
            _zone = new DrawingRectangle(renderCanvas, false);
            _zone.SetInicRect(new RectangleF((float)width, (float)height, (float)alertTmp.ObjWidth_PC, (float)alertTmp.ObjHeight_PC));
            _zone.ShapeChanged += OnZoneChanged;
        }

        private void settingsTmp_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var settingsTmp = (AlertSettings)sender;
            // Every property change recomputes the direction from the entry flag, so the line
            // follows edits made anywhere in the alert.
            Direction dir = settingsTmp.IsFirstDirectionEnter_PeopleCounting ? Direction.Entrance : Direction.Exit;
            _needTracks = settingsTmp.UseOpticalFlow == false;
            SetLineDirection(dir);
        }

        public override void UnloadSettings()
        {
            if (_subscribedAlert != null)
            {
                _subscribedAlert.PropertyChanged -= settingsTmp_PropertyChanged;
                _subscribedAlert = null;
            }

            if (_line != null)
            {
                _line.ShapeChanged -= OnLineChanged;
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

        private void OnLineChanged(object sender, EventArgs e)
        {
            // Nothing is stored while the line does not have exactly two points.
            if (_line.Points.Count != 2)
                return;

            var stLines = _settings.Alerts[0];
            stLines.Points = _line.Points;
            // The entry flag is read from the line's own settings and copied into both Direction
            // and IsFirstDirectionEnter_PeopleCounting.
            var isFirst = _line.GetSettings().IsFirstDirectionEnter_PeopleCounting;
            stLines.Direction = isFirst ? Direction.Entrance : Direction.Exit;
            stLines.IsFirstDirectionEnter_PeopleCounting = isFirst;
        }

        private void OnZoneChanged(object sender, EventArgs e)
        {
            // Requires exactly five points and a positive canvas size; the size check also keeps
            // the divisions below from dividing by zero.
            if (_zone.Points.Count != 5 || renderCanvas.Width <= 0 || renderCanvas.Height <= 0)
                return;

            RectangleF rect = _zone.GetRect();
            AlertSettings alert = _settings.Alerts[0];
            if (Math.Abs(rect.Width - alert.ObjWidth_PC) > 0.00000000000000000001)
                alert.ObjWidth_PC = rect.Width / (float)renderCanvas.Width;
            if (Math.Abs(rect.Height - alert.ObjHeight_PC) > 0.00000000000000000001)
                alert.ObjHeight_PC = rect.Height / (float)renderCanvas.Height;
        }

        public void SetLineDirection(Direction direction)
        {
            if (_line != null)
            {
                // The first alert's PCVariant is passed along with the direction.
                _line.SetDirection(direction, _settings.Alerts[0].PCVariant);
            }
        }
    }
}
