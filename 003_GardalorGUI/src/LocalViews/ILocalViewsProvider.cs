/*
 * Internal contract that returns a views controller or a copy of one, and saves the views to disk.
 */
namespace Gardalor.GUI.LocalViews
{
    internal interface ILocalViewsProvider
    {
        LocalViewsController GetLocalViewsController();
        LocalViewsController GetCopyLocalViewsController();
        void SaveViewsOnDisk();
    }
}
