namespace Gardalor.RealTimeFrameProviding {
    /// <summary>
    /// Флаги архива событий.
    /// </summary>
    public enum EventArchiveSaveMode {
        None = 0,

        Basic = 0x1,

        Special = 0x2,
        
        Both = Basic | Special
    }
}
