namespace Gardalor.GUI
{
    public delegate void VideoPlacementEventHandler(ViewerPlacementEventArgs e);
}
