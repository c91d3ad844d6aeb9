/*
 * Extension methods that wire camera, IO and group overlay views to newly built view models and
 * return the same view instance they were given. They also supply fixed pixel offsets used to
 * anchor each icon type to its world position.
 */
using System.Windows;
using Gardalor.GUI.Gis.ContentPermissionsProvider;
using Gardalor.GUI.Gis.GMapAdapter;
using Gardalor.GUI.Gis.UIObjects.Camera;
using Gardalor.GUI.Gis.UIObjects.IoObject;
using Gardalor.GUI.Gis.UIObjects.OverlayItems;
using Gardalor.GUI.Gis.UIObjects.GroupObject;

namespace Gardalor.GUI.GIS.Extensions
{
    static class OverlayItemExtensions
    {
        /// <summary>
        /// Sets two data contexts. The outer view gets a CameraItemViewModel holding the view, the
        /// camera, the services and the map adapter, while its inner GisCameraView gets a separate
        /// CameraViewModel for the camera alone.
        /// </summary>
        public static CameraItemView CreateOverlayItem(this CameraObject cameraObject, CameraItemView cameraItemView,
                                                        IPositionService positionService,
                                                        IContentPermissionsProvider contentPermissionsProvider,
                                                        IGMapAdapter gMapAdapter)
        {
            var viewModel = new CameraItemViewModel(cameraItemView, cameraObject, positionService, contentPermissionsProvider,
                gMapAdapter);
            cameraItemView.DataContext = viewModel;
            cameraItemView.GisCameraView.DataContext = new CameraViewModel(cameraObject);

            return cameraItemView;
        }

        /// <summary>
        /// Unlike the camera and IO variants, this takes no position service and sets only the
        /// outer DataContext. The GroupViewModel is passed into the item view model rather than
        /// bound to an inner view.
        /// </summary>
        public static GroupItemView CreateOverlayItem(this BaseObjectModel baseObject, GroupItemView groupItemView,
            IContentPermissionsProvider contentPermissionsProvider, IGMapAdapter gMapAdapter)
        {
            var groupObject = new GroupViewModel(baseObject);

            var viewModel = new GroupItemViewModel(baseObject, groupItemView, groupObject, contentPermissionsProvider,
                gMapAdapter);
            groupItemView.DataContext = viewModel;

            return groupItemView;
        }

        /// <summary>
        /// Follows the same pattern as the camera variant but without the map adapter, and the
        /// inner IoObjectView gets its own IoObjectViewModel.
        /// </summary>
        public static IoItemView CreateOverlayItem(this IoObjectModel ioObject, IoItemView ioItemView, 
                                                  IPositionService positionService,
                                                  IContentPermissionsProvider contentPermissionsProvider)
        {
            var viewModel = new IoItemViewModel(ioItemView, ioObject, positionService, contentPermissionsProvider);
            ioItemView.DataContext = viewModel;
            ioItemView.IoObjectView.DataContext = new IoObjectViewModel(ioObject);

            return ioItemView;
        }

        /// <summary>
        /// The element argument is not read, so the result is a constant. Negative values move the
        /// icon left and up from the anchor point.
        /// </summary>
        public static Point OffsetOfCameraForWorldPos(this FrameworkElement frameworkElement)
        {
            //offset based on icon width and height
            return new Point(-50, -85);
        }

        public static Point OffsetOfIoForWorldPos(this FrameworkElement frameworkElement)
        {
            //offset based on icon width and height
            return new Point(-35, -77);
        }

        public static Point OffsetOfGroupForWorldPos(this FrameworkElement frameworkElement)
        {
            //offset based on icon width and height
            return new Point(-35, -30);
        }
    }
}
