/*
 * Shows one WPF element and hides it; PresentedElement gives the current one.
 */
using System.Windows;

namespace Gardalor.GUI
{
    public interface IPresenter<T> where T: UIElement
    {
        T PresentedElement { get; }

        void Present(T element);

        void Hide();
    }
}
