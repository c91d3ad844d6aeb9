using System.Windows;

namespace Gardalor.GUI
{
    /// <summary>
    /// State of a mouse drag on a zone canvas: where the press was, the border being moved or
    /// stretched, and the highest z-index given to a dragged border.
    /// </summary>
    public class Element
    {
        public double X { get; set; }

        public double Y { get; set; }

        public IInputElement InputElement { get; set; }

        public int ZIndex { get; set; }

        public bool IsDragging { get; set; }

        public bool IsStretching { get; set; }
    }
}
