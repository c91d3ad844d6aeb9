// Stand-in for the video analyst that runs the tracker over a channel's video (the analysis engine
// is not part of the client): the people-counting settings control only declares a field of it.
namespace Gardalor.Analysis
{
    public class VideoAnalyst
    {
    }
}
