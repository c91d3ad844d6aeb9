namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Огтпосители, связанные с архивом.
    /// </summary>
    public enum EventArchiveDatabase {
        /// <summary>
        /// Архив событий с камер.
        /// </summary>
        Firebird,

        /// <summary>
        /// Архив событий с различного оборудования.
        /// </summary>
        SQLite
    }
}
