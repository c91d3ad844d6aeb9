using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
    /// <summary>
    /// Показывает элемент в панели окна и убирает его оттуда.
    /// </summary>
    internal class PanelPresenter<T> : IPresenter<T> where T : UIElement
    {
        private readonly Panel _container;

        public PanelPresenter(Panel container)
        {
            _container = container;
        }

        public T PresentedElement { get; private set; }

        public void Present(T element)
        {
            Hide();
            _container.Children.Add(element);
            PresentedElement = element;
        }

        public void Hide()
        {
            if (PresentedElement == null)
            {
                return;
            }

            _container.Children.Remove(PresentedElement);
            PresentedElement = null;
        }
    }
}
