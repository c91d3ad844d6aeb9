/*
 * Exposes the slide-show position and image count, plus frame navigation requests whose results
 * arrive later through the SlideShowImageModelCame event.
 */
namespace Gardalor.GUI.CrossCameraTracking
{
	internal interface ISlideShowService
	{
		int SlideShowCurrentPosition { get; }
		int SlideShowImagesCount { get; }

		event System.Action<SlideShowImageModel> SlideShowImageModelCame;
		void GetNextFrameAsync();
		void GetPrevFrameAsync();
		void GetFirstFrameAsync();
	}
}
