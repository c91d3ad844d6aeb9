namespace Gardalor.GUI
{
    /// <summary>
    /// Группы пунктов меню просмотрщика архива.
    /// </summary>
    internal static class ActionGroups
    {
        public const int ArchLocNav = 1;

        public const int ArchRecover = 2;
    }
}
