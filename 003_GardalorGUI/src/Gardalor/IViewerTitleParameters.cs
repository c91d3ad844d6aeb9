using Gardalor.Config;

namespace Gardalor
{
    public interface IViewerTitleParameters
    {
        ViewerCaptionParameters CaptionParameters { get; set; }

        void AddTitleType(ViewerTitleInfoType titleType);
    }
}
