/*
 * Holds the viewer's grid cell config, whose play parameters start with motion rectangles and
 * sound level drawing switched off.
 */
namespace Gardalor.GUI
{
	public class VideoViewerState
	{
		public GridCellConfig Config;

		public VideoViewerState()
		{
			var playParameters = new RTViewerPlayParameters
								 {
									 IsDrawMotionRects = false,
								     IsDrawSoundLevel = false
								 };

			Config = new GridCellConfig
					 {
						 PlayParameters = playParameters
					 };
		}
	}
}
