/*
 * Wraps framework elements in DummyUserControl instances and returns them as IDummyControl. An
 * element can be a new instance of a type, with or without a data context, or a XAML copy of an
 * existing element. The copy is filled in later on the UI dispatcher.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using Gardalor;

namespace Gardalor.GUI
{
    /// <summary>
    /// Предоставляет методы для создания dummy-контролов из существующих окон.  
    /// </summary>
    public static class DummyFabric
    {
        /// <summary>
        /// Драматичная технология создания обёрток над существующими окнами.  
        /// </summary>
        public static IDummyControl CreateDummyControl<T>(object dataContext) where T : FrameworkElement
        {
            // T must have a public parameterless constructor, otherwise Activator throws. The data
            // context is set before wrapping.
            var dummyContainer = Activator.CreateInstance<T>();

            dummyContainer.DataContext = dataContext;

            var dummyUserControl = new DummyUserControl(dummyContainer);

            return dummyUserControl;
        }

        /// <summary>
        /// Драматичная технология создания обёрток над существующими окнами.  
        /// </summary>
        public static IDummyControl CreateDummyControl<T>() where T : FrameworkElement
        {
            var dummyContainer = Activator.CreateInstance<T>();
            var dummyUserControl = new DummyUserControl(dummyContainer);

            return dummyUserControl;
        }

        /// <summary>
        /// Драматичная технология создания dummy-контролов из копий существующих окон.  
        /// </summary>
        public static IDummyControl CreateDummyControlFromCopy(FrameworkElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // The wrapper is returned at once with no original control. The copy is assigned later
            // at background dispatcher priority, so callers see null until then.
            var dummy = new DummyUserControl(null);

            // Requires a running WPF Application whose dispatcher handles the queued work.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action) (() =>
                {
                    // The element is saved to XAML text and parsed back, so the copy is a separate
                    // tree that shares no element instances with the source.
                    var reader = new System.Xml.XmlTextReader(new StringReader(XamlWriter.Save(element)));
                    var xamlReader = new XamlReader();
                    var copyElement = (FrameworkElement)xamlReader.LoadAsync(reader);
                    dummy.OriginalControl = copyElement;
                })
            );
            return dummy;
        }
    }
}
