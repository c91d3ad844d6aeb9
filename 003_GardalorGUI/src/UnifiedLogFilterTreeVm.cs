using GUISDK;
using static Localization.Strings.GUI;

namespace Gardalor.GUI
{
    /// <summary>
    /// Дерево одного фильтра журнала событий: поиск возможен, когда в нём что-то выбрано.
    /// </summary>
    internal class UnifiedLogFilterTreeVm
    {
        public UnifiedLogFilterTreeVm(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public CheckableTreeViewModel TopNode { get; set; }

        public bool IsReady => TopNode != null && TopNode.IsChecked != false;

        public bool IsActive => TopNode != null && TopNode.IsChecked != true;

        public string ErrorNotReadyStr => string.Format(EventsWindow.NothingSelectedInFilter, Name);
    }
}
