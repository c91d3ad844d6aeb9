using System;
using System.Windows;
using System.Windows.Input;

namespace GUISDK.DragAndDrop
{
    public class DragAndDropHelper : IDisposable
    {
        private readonly IDragAndDropable _owner;
        private DragAndDropableItem _pressedItem;
        private Point _pressedPosition;

        public DragAndDropHelper(IDragAndDropable owner)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _owner.DragAndDropableUserControl.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
            _owner.DragAndDropableUserControl.PreviewMouseMove += OnMouseMove;
        }

        public void Dispose()
        {
            _owner.DragAndDropableUserControl.PreviewMouseLeftButtonDown -= OnMouseLeftButtonDown;
            _owner.DragAndDropableUserControl.PreviewMouseMove -= OnMouseMove;
            _pressedItem = null;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _pressedItem = _owner.GetItemByMouseButtonDown(sender, e);
            _pressedPosition = e.GetPosition(_owner.DragAndDropableUserControl);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_pressedItem == null || e.LeftButton != MouseButtonState.Pressed)
            {
                _pressedItem = null;
                return;
            }

            var offset = e.GetPosition(_owner.DragAndDropableUserControl) - _pressedPosition;
            if (Math.Abs(offset.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(offset.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            var item = _pressedItem;
            _pressedItem = null;
            DragDrop.DoDragDrop(_owner.DragAndDropableUserControl, new DataObject(typeof(DragAndDropableItem), item), DragDropEffects.Copy | DragDropEffects.Move);
        }
    }
}
