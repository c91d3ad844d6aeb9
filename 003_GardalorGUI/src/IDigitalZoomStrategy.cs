/*
 * Pluggable digital-zoom behaviour; every call, from Start and mouse moves to Stop, Resume and
 * cursor setting, receives the zoom parameters to act on.
 */
namespace Gardalor.GUI
{
    internal interface IDigitalZoomStrategy
    {
        void Start(IZoomStrategyParams zoomParams);

        void MouseMoveWork(IZoomStrategyParams zoomParams);

        void Stop(IZoomStrategyParams zoomParams);

        void SetCursor(IZoomStrategyParams zoomParams);

        void Resume(IZoomStrategyParams digitalZoom);
    }
}
