namespace Gardalor.GUI
{
    using global::Gardalor.Config;

    /// <summary>
    /// Предоставляет данные для события изменения GridMode
    /// </summary>
    public class GridModeChangingEventArgs
    {
        #region Fields

        /// <summary>
        /// Текущий режим сетки
        /// </summary>
        public readonly GridModes CurrentGridMode;

        /// <summary>
        /// Новый режим сетки
        /// </summary>
        public readonly GridModes NewGridMode;

        #endregion

        #region Constructors and Destructors

        public GridModeChangingEventArgs(GridModes currentGridMode, GridModes newGridMode)
        {
            this.CurrentGridMode = currentGridMode;
            this.NewGridMode = newGridMode;
        }

        #endregion
    }
}
