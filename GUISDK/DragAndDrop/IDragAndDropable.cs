using System.Windows.Controls;
using System.Windows.Input;

namespace GUISDK.DragAndDrop
{
    public interface IDragAndDropable
    {
        UserControl DragAndDropableUserControl { get; }

        DragAndDropableItem GetItemByMouseButtonDown(object sender, MouseButtonEventArgs e);
    }
}
