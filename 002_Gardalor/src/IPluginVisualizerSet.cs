/*
 * Declares what a plugin gets from the host: two panels and two delegates for reading frames.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Gardalor.GUI;

namespace Gardalor
{
    /// <summary>
    /// Returns the frame and sets its capture time through the out parameter.
    /// </summary>
    public delegate BitmapSource LastBitmapSourceHandler(out DateTime lastFrameTime);

    /// <summary>
    /// ImageData passes by ref, so the handler can fill or replace the caller's value.
    /// </summary>
    public delegate void FillBitmapSourceHandler(ref ImageData imageData);

    public interface IPluginVisualizerSet
    {
        IDrawingPanel DrawingPanel { get; }
        Panel ControlsContrainer { get; }
        LastBitmapSourceHandler LastBitmapSourceHandler { get; }
        FillBitmapSourceHandler FillBitmapSourceHandler { get; }
    }
}
