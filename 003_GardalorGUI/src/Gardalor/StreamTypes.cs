namespace Gardalor
{
    public enum StreamTypes
    {
        None,
        RealtimeMain,
        RealtimeAdditional,
        ArchiveMain,
        ArchiveAdditional,
        MainStream = RealtimeMain,
        AlternativeStream = RealtimeAdditional
    }
}
