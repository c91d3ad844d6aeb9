/*
 * Immutable bundle of a visual element, the model it shows and a local offset, all fixed at
 * construction.
 */
using System.Windows;
using System.Windows.Controls;


namespace Gardalor.GUI.Gis.UIServices.Factory
{
    /// <summary>
    /// Derives from FrameworkElement, but the visual it carries lives in a separate property rather
    /// than being this element.
    /// </summary>
    public sealed class GmapUiItem : FrameworkElement
    {
        public GmapUiItem(FrameworkElement frameworkElement, BaseObjectModel baseObjectModel, Point localOffset)
        {
            FrameworkElement = frameworkElement;
            BaseObjectModel = baseObjectModel;
            LocalOffset = localOffset;
        }
        public FrameworkElement FrameworkElement { get; }

        public Point LocalOffset { get; }

        public BaseObjectModel BaseObjectModel { get; }
    }
}
