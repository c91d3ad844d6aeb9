namespace Gardalor.GUI.ArchiveMarks
{
    /// <summary>
    /// Параметры, с которыми сетка просит пункты контекстного меню вьюера.
    /// </summary>
    public class GridMenuActionsInitParams
    {
        internal CalendarVm ArchiveMarkTimeProvider { get; set; }
    }
}
