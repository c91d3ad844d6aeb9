using System;

namespace Gardalor.GUI.GIS.Display
{
    public class DisplaySettings
    {
        /// <summary>
        /// Ширина одного монитора в градусах
        /// </summary>
        public const double MonitorWidthLat = 0.0015;

        /// <summary>
        /// Высота одного монитора в градусах
        /// </summary>
        public const double MonitorHeightLng = 0.0035;

        /// <summary>
        /// Кол-во мониторов отображения
        /// </summary>
        public const double DisplayMonitorCount = 2;

        public static double GetMagicCof(double zoom)
        {
            return Math.Pow(2, 18 - zoom);
        }
    }
}
