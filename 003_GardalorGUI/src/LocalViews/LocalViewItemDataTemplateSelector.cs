/*
 * Chooses the item template for the views list: LocalViewVm items get LocalViewTemplate, and any
 * other item, including null, gets AutoSwitchableViewTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI.LocalViews
{
    class LocalViewItemDataTemplateSelector: DataTemplateSelector
    {
        public DataTemplate LocalViewTemplate { get; set; }
        public DataTemplate AutoSwitchableViewTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is LocalViewVm)
                return this.LocalViewTemplate;

            return AutoSwitchableViewTemplate;
        }
    }
}
