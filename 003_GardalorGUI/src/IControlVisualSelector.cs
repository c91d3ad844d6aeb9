/*
 * Visually highlights one WPF element and clears that highlight again.
 */
using System.Windows;

namespace Gardalor.GUI
{
    public interface IControlVisualSelector
    {
        void VisualSelect(UIElement controlForSelecting);

        void ResetVisualSelect();
    }
}
