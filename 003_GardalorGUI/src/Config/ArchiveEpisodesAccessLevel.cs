namespace Gardalor.Config
{
    /// <summary>
    /// Доступ группы пользователей к эпизодам архива.
    /// </summary>
    public enum ArchiveEpisodesAccessLevel
    {
        NoAccess,
        TotalAccess,
        NotReview,
        OnlyReview,
        OnlyOwnReview
    }
}
