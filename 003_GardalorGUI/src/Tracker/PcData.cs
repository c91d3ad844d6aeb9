using System;

namespace Gardalor.GUI.Tracker
{
    /// <summary>
    /// Элемент данных для трека пикетных коэффициентов.
    /// </summary>
    public struct PcData
    {
        /// <summary>
        /// Время нового слепка данных.
        /// </summary>
        public DateTime Time;

        /// <summary>
        /// Коэффициент, рассчитанный нодой как "вход".
        /// </summary>
        public Int64 In;

        /// <summary>
        /// Коэффициент, рассчитанный нодой как "выход".
        /// </summary>
        public Int64 Out;

        /// <summary>
        /// Коэффициент, рассчитанный нодой как "внутри".
        /// </summary>
        public Int64 Inside;
    }
}
