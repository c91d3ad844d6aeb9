using Gardalor.NewArchive;

namespace Gardalor.Archiving.New
{
    /// <summary>
    /// Непрерывный фрагмент записи канала: ссылки на первый и последний кадр.
    /// </summary>
    public class VideoFragment
    {
        public FrameLink begLink;

        public FrameLink endLink;

        public FragmentTypes FragmentType;
    }
}
