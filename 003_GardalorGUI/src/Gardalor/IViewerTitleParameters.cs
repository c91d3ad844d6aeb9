using Gardalor.Config;

namespace Gardalor
{
    public interface IViewerTitleParameters
    {
        ViewerCaptionParameters CaptionParameters { get; set; }

        ViewerTitleInfoType ViewerTitleInfoType { get; }

        void AddTitleType(ViewerTitleInfoType titleType);
    }
}
