namespace Gardalor.GUI
{
    /// <summary>
    /// Номера пунктов меню просмотрщика архива в их группах.
    /// </summary>
    internal static class ActionUid
    {
        public const int SetFromTimeArchNav = 1;

        public const int SetToTimeArchNav = 2;

        public const int ExportTypeChange = 1;
    }
}
