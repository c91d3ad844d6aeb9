// Part of the usage metrics stand-in: the user actions the client reports.
namespace Gardalor.GUI
{
    public enum ApplicationActions
    {
        DigitalZoomClick
    }
}
