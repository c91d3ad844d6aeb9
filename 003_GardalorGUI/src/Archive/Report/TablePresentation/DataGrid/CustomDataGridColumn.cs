/*
 * Renders every cell of a column through a named DataTemplate. The cell content is bound to the
 * row item's value at the column's binding path, and the editing element is the same as the
 * display element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Gardalor.GUI.Archive.Report.TablePresentation.DataGrid
{
    public sealed class CustomDataGridColumn : DataGridBoundColumn
    {
        public string TemplateName { get; internal set; }

        public string HeaderStyleName { get; internal set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // The column's Binding must be a Binding, or the cast throws; only its path is reused,
            // with the row item set as the explicit source.
            var binding = new Binding(((Binding)Binding).Path.Path)
            {
                Source = dataItem
            };

            var contentControl = new ContentControl
            {
                ContentTemplate = (DataTemplate)cell.FindResource(TemplateName)
            };

            contentControl.SetBinding(ContentControl.ContentProperty, binding);

            return contentControl;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            return GenerateElement(cell, dataItem);
        }
    }
}
