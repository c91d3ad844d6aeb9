/*
 * Extends ToggleButton with two dependency properties: a Geometry Image that defaults to null and
 * a string Text that defaults to empty. Styles and bindings can then supply an icon shape and a
 * caption. The class only stores these values and adds no behaviour of its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Gardalor.GUI
{
    public class LockableToggleButtonWithImage : ToggleButton
    {
        public static readonly DependencyProperty ImageProperty
            = DependencyProperty.Register("Image",
                typeof(Geometry),
                typeof(LockableToggleButtonWithImage),
                new UIPropertyMetadata(null));

        public Geometry Image
        {
            get { return (Geometry)GetValue(ImageProperty); }

            set { SetValue(ImageProperty, value); }
        }

        public static readonly DependencyProperty TextProperty
                   = DependencyProperty.Register("Text",
                       typeof(String),
                       typeof(LockableToggleButtonWithImage),
                       new UIPropertyMetadata(""));

        public String Text
        {
            get { return (String)GetValue(TextProperty); }

            set { SetValue(TextProperty, value); }
        }
    }
}
