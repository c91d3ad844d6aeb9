using System;

namespace GUISDK.DragAndDrop
{
    public class DragAndDropableItem
    {
        public Guid Id { get; set; }

        public object Content { get; set; }
    }
}
