/*
 * Chooses the WPF data template for a view icon item by its runtime type: LocalViewVm first, then
 * AutoSwitchableViewVm. Any other item, null included, gets BaseViewTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Gardalor.GUI.LocalViews;

namespace Gardalor.GUI
{
    public class ViewIconItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LocalViewTemplate { get; set; }
        public DataTemplate AutoSwitchableViewTemplate { get; set; }
        public DataTemplate BaseViewTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The checks run in this order, so an item matching both view-model types gets
            // LocalViewTemplate.
            if (item is LocalViewVm)
                return LocalViewTemplate;
            if (item is AutoSwitchableViewVm)
                return AutoSwitchableViewTemplate;
            return BaseViewTemplate;
        }
    }
}
