/*
 * Kinds of blocking surface for a videowall, from error to empty.
 */
namespace Gardalor.GUI.Videowall
{
    public enum VideowallBlockingSurfaceEnum
    {
        Error,
        PopupText,
        BlockingLoadingIndicator,
        LoadingIndicator,
        Empty
    }
}
