/*
 * Holds a list of field-of-view images and supports adding one image or clearing them all.
 */
using System.Collections.Generic;

namespace Gardalor.GUI.PlansViewer.Providers
{
    public interface IPlanImagesController
    {
        List<FieldOfViewImage> ImagesControls { get; }
        void Add(FieldOfViewImage fieldOfViewImage);
        void Clear();
    }
}
