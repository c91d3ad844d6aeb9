/*
 * Placeholder control with settable size and stretch mode, returning its visual through
 * DummyGetView.
 */
using System.Windows;
using System.Windows.Media;

namespace Gardalor.GUI
{
    public interface IDummyControl
    {
        double DummyWidth { get; set; }

        double DummyHeight { get; set; }

        Stretch DummyStretch { get; set; }

        UIElement DummyGetView();
    }
}
