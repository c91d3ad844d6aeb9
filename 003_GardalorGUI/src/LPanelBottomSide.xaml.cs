/*
 * Bottom area of the L-panel: a user control with two dependency properties, the content to show
 * and the area's height. LPanel sets both directly when content is attached, shown or closed.
 */
using System.Windows;
using System.Windows.Controls;
using GUISDK;

namespace Gardalor.GUI
{
    internal partial class LPanelBottomSide : UserControl
    {
        /// <summary>
        /// LPanel puts the content's bottom control here on attach and sets it back to null on
        /// close; LPanel also checks it for null to decide whether this area reappears when the
        /// panel is expanded again.
        /// </summary>
        public static readonly DependencyProperty PanelContentProperty =
                DependencyProperty.Register(
                        nameof(PanelContent),
                        typeof(IFrameworkInputElement),
                        typeof(LPanelBottomSide),
                        new PropertyMetadata(default(IFrameworkInputElement)));

        /// <summary>
        /// LPanel sets this to 250.75 (295 × 0.85) when showing and to 0 when closing.
        /// </summary>
        public static readonly DependencyProperty PanelHeightProperty =
                DependencyProperty.Register(
                        nameof(PanelHeight),
                        typeof(double),
                        typeof(LPanelBottomSide),
                        new PropertyMetadata(default(double)));

        public IFrameworkInputElement PanelContent
        {
            get => (IFrameworkInputElement)GetValue(PanelContentProperty);
            set => SetValue(PanelContentProperty, value);
        }

        public double PanelHeight
        {
            get => (double)GetValue(PanelHeightProperty);
            set => SetValue(PanelHeightProperty, value);
        }

        public LPanelBottomSide()
        {
            InitializeComponent();
        }
    }
}
