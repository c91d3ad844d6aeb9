/*
 * Edits one alert's line or zone on a canvas and draws the channel's other alerts as background
 * figures. LoadSettings builds a DrawingLine or DrawingPolyline from an AlertSettings. Each time
 * that figure's shape changes, its points are copied back into the same settings, so they always
 * hold the latest edit. UnloadSettings detaches and removes that figure, and
 * SetNewBackgroundAlertList rebuilds the background set from scratch on every call.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Gardalor.Analysis.TrackerNS;

namespace Gardalor.GUI
{
    /// <summary>
    /// Представляет прямую линию или полигон. Редактируется у себя на форме
    /// </summary>
    public partial class DrawingControl
    {
        #region fields

        private DrawingFigure _currentObject;
        private AlertSettings _settings;
        /// <summary>
        /// Figures drawn for the other alerts. They get no ShapeChanged handler, so changes to them
        /// never reach their settings.
        /// </summary>
        private readonly List<DrawingFigure> _backgroundFigures;

        #endregion fields

        public DrawingControl()
        {
            InitializeComponent();

            _currentObject = null;
            _backgroundFigures = new List<DrawingFigure>();
        }

        public void LoadSettings(AlertSettings settings)
        {
            _settings = settings;
            // Zone alerts are edited as polylines and all other alerts as straight lines.
            if (settings.IsZoneAlert)
            {
                _currentObject = new DrawingPolyline(renderCanvas, false);
            }
            else
            {
                _currentObject = new DrawingLine(renderCanvas, settings, false, false);
            }
            // Points are assigned before the handler is attached, so the initial load cannot write
            // back into settings through ShapeChanged.
            _currentObject.Points = settings.Points;
            _currentObject.ShapeChanged += _currentObject_ShapeChanged;
        }

        public virtual void UnloadSettings()
        {
            if (_currentObject != null)
            {
                // Unsubscribing before Unload stops the removed figure from writing into
                // _settings.
                _currentObject.ShapeChanged -= _currentObject_ShapeChanged;
                _currentObject.Unload();
            }
            _currentObject = null;
        }


        private void _currentObject_ShapeChanged(object sender, System.EventArgs e)
        {
            _settings.Points = _currentObject.Points;
        }

        public void SetShapeDirection(Direction direction)
        {
            if (_currentObject == null)
                return;

            // Only lines carry a direction, so for a polyline zone the call does nothing.
            var line = _currentObject as DrawingLine;
            if (line != null)
                line.SetDirection(direction, _settings.PCVariant);
        }



        /// <summary>
        /// Вывести на экран границы всех заданных линий/полигонов кроме excludeAlert
        /// </summary>
        public void SetNewBackgroundAlertList(List<AlertSettings> list, AlertSettings excludeAlert)
        {
            // Old background figures are always removed from the canvas first, so passing a null
            // list simply clears the background.
            foreach (DrawingFigure figure in _backgroundFigures)
            {
                figure.Unload();
            }
            _backgroundFigures.Clear();

            if (list == null)
            {
                return;
            }

            foreach (AlertSettings alert in list)
            {
                // The exclusion compares references, so the edited alert is skipped only when the
                // very same object is passed.
                if (alert != excludeAlert)
                {
                    DrawingFigure currentObjectTmp;
                    if (alert.IsZoneAlert)
                    {
                        currentObjectTmp = new DrawingPolyline(renderCanvas, true);
                    }
                    else
                    {
                        currentObjectTmp = new DrawingLine(renderCanvas, alert, true, false);
                    }
                    currentObjectTmp.Points = alert.Points;
                    _backgroundFigures.Add(currentObjectTmp);
                }
            }
        }
    }
}
