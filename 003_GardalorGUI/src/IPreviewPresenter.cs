/*
 * Sets or clears a preview element; contravariant T lets a base-type presenter serve derived
 * types.
 */
namespace Gardalor.GUI
{
    internal interface IPreviewPresenter<in T>
    {
        void SetPreviewElement(T element);

        void ClearPreviewElement();
    }
}
